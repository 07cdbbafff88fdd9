// Stand-in for Unity: the engine services the scripts call (time, input, scenes, prefs, log, 2D physics, renderers, camera).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        internal static float time;
    }

    public enum KeyCode { Escape }

    public static class Input {
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseDown, mouseUp;
        public static Vector3 mousePosition { get; internal set; }

        internal static void NextFrame() {
            keysDown.Clear();
            mouseDown = mouseUp = false;
            Player.ApplyInput();
        }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported here, unlike Unity, which also reports the right and
        /// middle buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
    }

    public static class Application {
        public static int targetFrameRate = -1;

        /// <summary>Loads at the end of the frame, then sends OnLevelWasLoaded to all.</summary>
        public static void LoadLevel(int index) { Engine.pendingLoad = index; }

        public static void Quit() {
            Engine.SendAll("OnApplicationQuit");
            Player.quit = true;
        }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
    }

    public static class Screen {
        public static int sleepTimeout;
    }

    /// <summary>Kept in a JSON file; the host sets its path.</summary>
    public static class PlayerPrefs {
        public static string FilePath = "playerprefs.json";

        static Dictionary<string, string> Read() {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue = "") {
            return Read().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static void DeleteAll() { File.WriteAllText(FilePath, "{}"); }
    }

    public static class Debug {
        /// <summary>
        /// Always true in this stub, unlike Unity, where it is true in the editor and development
        /// builds but false in release builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class LayerMask {
        public static int NameToLayer(string layerName) { return Array.IndexOf(Player.Layers, layerName); }
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Vector2 min, Vector2 max) {
            Vector3 c = transform.position, s = transform.lossyScale;
            float hx = size.x * s.x / 2, hy = size.y * s.y / 2;
            return c.x - hx < max.x && c.x + hx > min.x && c.y - hy < max.y && c.y + hy > min.y;
        }
    }

    public static class Physics2D {
        /// <summary>
        /// Only BoxCollider2D components are found here, sized by their size field and the
        /// transform's scale with no offset, unlike Unity, where every Collider2D shape counts.
        /// </summary>
        static IEnumerable<BoxCollider2D> Colliders(int layerMask) {
            return Engine.Live().Where(go => go.activeInHierarchy && (layerMask & 1 << go.layer) != 0)
                .SelectMany(go => go.components.OfType<BoxCollider2D>());
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask) {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            int count = 0;
            foreach (BoxCollider2D c in Colliders(layerMask)) {
                if (count < results.Length && c.Overlaps(min, max)) results[count++] = c;
            }
            return count;
        }

        /// <summary>Of several colliders at the point, the one with the lowest z.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1) {
            return Colliders(layerMask).Where(c => c.Overlaps(point, point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
        }
    }

    public class Material {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0); }
        public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
    }

    public class Renderer : Component {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        Material ownMaterial;

        public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

        /// <summary>A unit square scaled by the transform, around its position.</summary>
        public Bounds bounds {
            get {
                Vector3 c = transform.position, s = transform.lossyScale;
                return new Bounds { min = new Vector3(c.x - s.x / 2, c.y - s.y / 2, c.z), max = new Vector3(c.x + s.x / 2, c.y + s.y / 2, c.z) };
            }
        }
    }

    public class SpriteRenderer : Renderer {
        public Color color = Color.white;
    }

    public class TextMesh : Component {
        public string text = "";
    }

    public class Animator : Component {
        /// <summary>
        /// Play does nothing in this stub, unlike Unity, which switches the animator to the named
        /// state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class Camera : Component {
        public float orthographicSize = 5;

        public static Camera main {
            get {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go ? go.GetComponent<Camera>() : null;
            }
        }

        /// <summary>No renderer here: screen x, y are world x, y.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Texture : Object { }

    public class Font : Object { }

    public class TouchScreenKeyboard { }
}
