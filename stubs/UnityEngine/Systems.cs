// Stands in for the Unity engine: input, physics on flat ground, saves, files, sound and devices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode { None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Return, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouseHeld;

        /// <summary>HOST: settable, where the pointer is on the screen.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        /// <summary>HOST: the key counts as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>HOST: the left button is held at this screen point during the next frame.</summary>
        public static void HoldMouse(Vector3 position)
        {
            mousePosition = position;
            mouseHeld = true;
        }

        internal static void EndFrame()
        {
            keys.Clear();
            mouseHeld = false;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera looks straight down: screen (x, y) is world (x, z).</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, 100, position.y), new Vector3(0, -1, 0));
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            if (ray.direction.y >= 0)
                return false;
            hit.point = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
            return true;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Colliders().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Flat(c.transform.position, position) < radius + c.radius);

        static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

        static List<CapsuleCollider> Colliders() =>
            Engine.components.OfType<CapsuleCollider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();

        /// <summary>Each pair of colliders that starts to overlap gets OnCollisionEnter on both objects.</summary>
        internal static void Step()
        {
            List<CapsuleCollider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].gameObject != all[j].gameObject && Flat(all[i].transform.position, all[j].transform.position) < all[i].radius + all[j].radius)
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)))
            {
                Send(a.gameObject, b.gameObject);
                Send(b.gameObject, a.gameObject);
            }
            touching = now;
        }

        static void Send(GameObject to, GameObject other)
        {
            foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, "OnCollisionEnter", new Collision { gameObject = other });
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Current()
        {
            if (loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
            }
            return store;
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, options));
        }

        public static bool HasKey(string key) => Current().ints.ContainsKey(key) || store.strings.ContainsKey(key);
        public static int GetInt(string key) => Current().ints.TryGetValue(key, out int v) ? v : 0;
        public static string GetString(string key) => Current().strings.TryGetValue(key, out string v) ? v : "";

        public static void SetInt(string key, int value)
        {
            Current().ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Current().strings[key] = value;
            Save();
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try
            {
                T result = JsonSerializer.Deserialize<T>(json, options);
                if (result != null)
                    Serializer.Fill(result, false);
                return result;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, WebGLPlayer }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>HOST: settable, the folder that holds the saves.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public class WWW
    {
        public string text { get; }
        public bool isDone => true;
        public WWW(string url) { text = File.ReadAllText(url); }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            bool found = Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => Path.GetFileNameWithoutExtension(f) == path);
            return found && typeof(T) == typeof(Sprite) ? (T)(Object)new Sprite { name = path } : null;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum TouchScreenKeyboardType { Default }

    /// <summary>A device stand-in: opening it only records that it is open.</summary>
    public class TouchScreenKeyboard
    {
        public static bool visible { get; internal set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
        {
            visible = true;
            return new TouchScreenKeyboard();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
    }
}

// Nothing in UnityEngine.AI is used; a type keeps the namespace visible to other assemblies.
namespace UnityEngine.AI { internal static class Unused { } }
