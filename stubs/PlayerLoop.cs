// Stand-in for the Unity player's loop and its input module: what the host program uses to register
// scenes, start one, run frames at a fixed step, hold keys and press the pointer on the world or the UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;

        public static bool QuitRequested => Application.quitRequested;

        public static IEnumerable<GameObject> Roots => Engine.objects.Where(g => g.transform.parent == null).ToList();

        /// <summary>The object and everything under it, parents first.</summary>
        public static IEnumerable<GameObject> Hierarchy(GameObject root) => Engine.Hierarchy(root);

        public static void RegisterScene(int buildIndex, Action build) => SceneManager.builders[buildIndex] = build;

        /// <summary>Starts afresh: every object is destroyed, the scene is loaded and one frame runs.</summary>
        public static void Start(int buildIndex)
        {
            foreach (var go in Roots) Engine.DestroyNow(go);
            Engine.destroyQueue.Clear();
            Engine.coroutines.Clear();
            Input.held.Clear();
            Input.released.Clear();
            Application.quitRequested = false;
            Time.time = 0;
            SceneManager.LoadScene(buildIndex);
            SceneManager.LoadPending();
            Frame();
        }

        /// <summary>Marks a built object as an asset (a prefab): it is out of the scene and never runs.</summary>
        public static GameObject Asset(GameObject go)
        {
            foreach (var g in Engine.Hierarchy(go))
            {
                g.asset = true;
                Engine.objects.Remove(g);
            }
            return go;
        }

        public static void Frame()
        {
            Engine.frame++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (var b in Behaviours().Where(b => !b.started))
                if (Runs(b))
                {
                    b.started = true;
                    Engine.Send(b, "Start");
                }
            foreach (var b in Behaviours().Where(b => b.started))
                if (Runs(b)) Engine.Send(b, "Update");
            Engine.RunCoroutines();
            Engine.RunDestroyQueue();
            SceneManager.LoadPending();
            Input.released.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !QuitRequested; i++) Frame();
        }

        private static List<MonoBehaviour> Behaviours() =>
            Engine.objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).ToList();

        private static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.held.Add(key);
            else if (Input.held.Remove(key)) Input.released.Add(key);
        }

        private static Camera MainCamera => Object.FindObjectOfType<Camera>();

        /// <summary>The front-most active object whose collider holds the world point: nearest z first,
        /// then the highest sorting order.</summary>
        public static GameObject HitTest(Vector2 point) =>
            Engine.objects.Where(g => g.activeInHierarchy && g.GetComponent<BoxCollider2D>() is BoxCollider2D c && c.enabled
                    && Math.Abs(point.x - g.transform.position.x) < c.size.x / 2 && Math.Abs(point.y - g.transform.position.y) < c.size.y / 2)
                .OrderBy(g => g.transform.position.z).ThenByDescending(g => g.GetComponent<SpriteRenderer>()?.sortingOrder ?? 0)
                .FirstOrDefault();

        /// <summary>Press and release on the world: the object hit gets OnMouseUp. With no camera nothing is hit.</summary>
        public static GameObject Tap(Vector2 point)
        {
            var camera = MainCamera;
            if (camera == null) return null;
            Input.mousePosition = camera.WorldToScreenPoint(point);
            var hit = HitTest(point);
            if (hit != null)
                foreach (var b in hit.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnMouseUp");
            return hit;
        }

        /// <summary>Drags the pointer across the world over the given time, one step a frame; the
        /// object hit at the start gets the drag events. With no camera nothing is hit.</summary>
        public static GameObject Drag(Vector2 from, Vector2 to, float seconds)
        {
            var camera = MainCamera;
            if (camera == null) return null;
            var hit = HitTest(from);
            var data = new PointerEventData(EventSystem.current);
            void MoveTo(Vector2 p) => data.position = Input.mousePosition = camera.WorldToScreenPoint(p);
            void Send<T>(Action<T> handle) { foreach (var h in hit?.components.OfType<T>().ToList() ?? new List<T>()) Catch(() => handle(h)); }
            MoveTo(from);
            Send<IBeginDragHandler>(h => h.OnBeginDrag(data));
            int steps = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 1; i <= steps; i++)
            {
                MoveTo(Vector2.Lerp(from, to, (float)i / steps));
                Send<IDragHandler>(h => h.OnDrag(data));
                Frame();
            }
            Send<IEndDragHandler>(h => h.OnEndDrag(data));
            return hit;
        }

        /// <summary>A press on a UI control: a button is clicked, a toggle is flipped.</summary>
        public static void Click(Selectable control)
        {
            EventSystem.current.pointerOverUI = control.gameObject;
            try
            {
                if (control is Button button) Catch(button.onClick.Invoke);
                else if (control is Toggle toggle) Catch(() => toggle.isOn = !toggle.isOn);
            }
            finally { EventSystem.current.pointerOverUI = null; }
        }

        // Like Unity's event system, an exception in a handler is logged and the player goes on.
        public static void Catch(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
