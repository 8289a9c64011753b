// Stand-in for the rest of the Unity engine that the game calls: time, input, camera, logging,
// resources, sprites and textures, renderers, audio, colliders, attributes and scene loading.
// Not Unity's code: each member does its work in plain C#; sounds and logs are lines on the output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None, A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow, LeftControl, RightControl }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
    }

    /// <summary>An orthographic camera looking at a fixed-size screen.</summary>
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// The size is always 1920 by 1080 in this stub; Unity reports the real screen size.
        /// </summary>
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        private float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

        /// <summary>
        /// The point's z is kept as it is, unlike Unity, where z is the distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(
            transform.position.x + (p.x - pixelWidth / 2f) * UnitsPerPixel,
            transform.position.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(
            (p.x - transform.position.x) / UnitsPerPixel + pixelWidth / 2f,
            (p.y - transform.position.y) / UnitsPerPixel + pixelHeight / 2f, p.z);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("Log: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message}\n{e.StackTrace}");
    }

    public static class Application
    {
        internal static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public sealed class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>Reads the files of Resources/PATH beside the program, in name order.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only TextAsset loads here; any other type gives an empty array, unlike Unity.
            if (systemTypeInstance != typeof(TextAsset) || !Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) })
                .ToArray();
        }
    }

    /// <summary>Art is a blank placeholder known by its name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public sealed class Texture2D : Object
    {
        private Color[] pixels;
        public int width { get; }
        public int height { get; }
        public TextureWrapMode wrapMode { get; set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>A block of pixels, row by row from its bottom-left corner.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels needs width * height colours");
            pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public int sortingOrder;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public sealed class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.one;
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume = 1;
        public void Play() => Console.WriteLine($"Sound: {gameObject.name} (volume {volume:0.##})");
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int? pending;
        private static Scene active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Carried out at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => active;

        // Every object not kept by DontDestroyOnLoad is destroyed, then the scene is built with
        // its fields set before any Awake runs; sceneLoaded fires last.
        internal static void LoadPending()
        {
            if (pending is not int index) return;
            pending = null;
            foreach (var go in Engine.objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList())
                Engine.DestroyNow(go);
            var before = Engine.objects.ToList();
            Engine.loading = true;
            try { builders[index](); }
            finally { Engine.loading = false; }
            active = new Scene { buildIndex = index };
            foreach (var go in Engine.objects.Except(before).Where(g => g.transform.parent == null).ToList())
                Engine.Activate(go);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
