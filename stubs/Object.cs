// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): not Unity's code, only the members that the game calls,
// doing their work in plain C# so that the game's classes run outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; } = "";
        internal bool destroyed;

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            Engine.Clone(original, parent, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
            Engine.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj)
        {
            if (obj != null)
                Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToList())
                if (go.activeInHierarchy && go.GetComponent(typeof(T)) is T found)
                    return found;
            return null;
        }
    }

    public class ScriptableObject : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true, keptOnLoad, asset;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            var before = Engine.ActiveBehaviours(this);
            activeSelfValue = value;
            if (value) Engine.Activate(this, before);
            else Engine.Disable(before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (!Engine.loading && activeInHierarchy && component is MonoBehaviour behaviour)
                Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get => gameObjectValue; internal set => gameObjectValue = value; }
        public Transform transform => gameObjectValue.transform;
        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Unity logs an error and starts nothing when the object is inactive. This stub runs the
        /// routine up to its first yield anyway, and RunCoroutines drops it at the next frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Advance(coroutine);
            if (!coroutine.done) Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        // World placement adds the parents' offsets; the parents' scale and rotation are left out.
        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + localPosition;
            set => localPosition = parentValue == null ? value : value - parentValue.position;
        }
        /// <summary>
        /// World rotation is taken to be the local rotation, whatever the parents' rotations. In
        /// Unity it is combined with the rotations of every parent.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Transform parent { get => parentValue; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            var before = Engine.ActiveBehaviours(gameObject);
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Activate(gameObject, before);
            Engine.Disable(before);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The engine's own state: live objects, messages, coroutines, deferred destruction.</summary>
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)));

        // Messages are found by name on the most derived type that declares one, private ones included.
        internal static void Send(MonoBehaviour target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static List<MonoBehaviour> ActiveBehaviours(GameObject root) =>
            Hierarchy(root).Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => b.awoken && b.enabled).ToList();

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                Send(behaviour, "OnEnable");
        }

        // Awake (first time) and OnEnable for every behaviour that has just become active.
        internal static void Activate(GameObject root, List<MonoBehaviour> before = null)
        {
            if (loading || !root.activeInHierarchy) return;
            foreach (var go in Hierarchy(root).Where(g => g.activeInHierarchy).ToList())
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken || (b.enabled && before?.Contains(b) != true))
                        Wake(b);
        }

        internal static void Disable(List<MonoBehaviour> before)
        {
            foreach (var b in before)
                if (!b.gameObject.activeInHierarchy)
                    Send(b, "OnDisable");
        }

        // Clones the whole hierarchy; Awake and OnEnable run on the clone once it is placed.
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component))
                CopyFields(pair.Key, pair.Value, map);
            root.transform.SetParent(parent, false);
            if (position.HasValue)
            {
                root.transform.position = position.Value;
                root.transform.rotation = rotation;
            }
            loading = wasLoading;
            Activate(root);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
                map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Copies what Unity serializes (public and [SerializeField] fields); references into the
        // original hierarchy are pointed at their clones, events start empty.
        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any public or [SerializeField] instance field is copied, whatever its type
                    // and even if it is marked NonSerialized. Unity's Instantiate copies only what
                    // its serializer handles, so a Unity clone gets its own default value for such
                    // a field, while here it gets the original's value.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Events.UnityEventBase e:
                    // Unity's Instantiate carries over an event's persistent listeners, the ones
                    // set in the Inspector. Here the clone's event has no listeners at all.
                    return Activator.CreateInstance(e.GetType());
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                default:
                    // Other reference values, such as lists, dictionaries and instances of plain
                    // classes, go to the clone as the same instance, so original and clone share
                    // them. Unity's serialized copy gives the clone its own copy, with references
                    // into the hierarchy pointed at the clones.
                    return value;
            }
        }

        internal static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            c.resumeFrame = frame + 1;
            // Any yielded value other than WaitForSeconds waits one frame. That includes another
            // Coroutine or an IEnumerator. Unity instead waits for a yielded coroutine to finish
            // before resuming.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        internal static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (frame >= c.resumeFrame && Time.time >= c.resumeTime) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RunDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component component)
            {
                if (component is MonoBehaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            var root = (GameObject)obj;
            var behaviours = ActiveBehaviours(root);
            foreach (var b in behaviours) Send(b, "OnDisable");
            foreach (var go in Hierarchy(root).ToList())
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                    Send(b, "OnDestroy");
                foreach (var c in go.components) c.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            root.transform.parentValue?.children.Remove(root.transform);
        }
    }
}
