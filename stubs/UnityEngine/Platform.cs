// Stand-in for the engine's application, storage, input, screen and system services, written for this project.
// The values a device would give are settable by a host or test (stand-in calls), and Engine.Reset clears them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Ukrainian = 37, Unknown = 42 }

    public static class Application
    {
        static string s_persistentDataPath;

        public static string persistentDataPath
        {
            get => s_persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
            set { s_persistentDataPath = value; PlayerPrefs.Reset(); }
        }

        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string version { get; set; } = "1.0";
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Stand-in record: set by Quit, since there is no process to end.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>Stand-in record: every URL the game asked to open.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }

        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL " + url); }

        internal static void Reset() { QuitRequested = false; OpenedUrls.Clear(); dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\'); platform = RuntimePlatform.LinuxPlayer; systemLanguage = SystemLanguage.English; }
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                            s_values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
                }
                return s_values;
            }
        }

        internal static void Reset() { s_values = null; }

        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is float || v is int) ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Objects a host or test registered under a path, else Resources/&lt;path&gt;.json beside the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        /// <summary>Stand-in call: makes the object loadable at the path, as an asset in a Resources folder is.</summary>
        public static void Register(string path, Object asset) { s_registered[path] = asset; }

        internal static void Reset() { s_registered.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            if (path != null && s_registered.TryGetValue(path, out Object o) && o && type.IsInstanceOfType(o)) return o;
            if (path == null) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string candidate in new[] { file + ".json", file + ".asset", file + ".txt" })
            {
                if (!File.Exists(candidate)) continue;
                Object loaded = AssetFiles.Read(Path.GetFileName(candidate), File.ReadAllBytes(candidate), type);
                if (loaded && type.IsInstanceOfType(loaded))
                {
                    loaded.name = Path.GetFileName(path);
                    s_registered[path] = loaded;
                    return loaded;
                }
            }
            return null;
        }

        public static void UnloadUnusedAssets() { }
    }

    /// <summary>Reads a stored asset: text as a TextAsset, JSON naming its "$class" as that ScriptableObject.</summary>
    public static class AssetFiles
    {
        public static Object Read(string fileName, byte[] bytes, Type wanted)
        {
            string text = System.Text.Encoding.UTF8.GetString(bytes);
            if (wanted == typeof(TextAsset) || fileName.EndsWith(".txt"))
                return new TextAsset(text) { bytes = bytes, name = Path.GetFileNameWithoutExtension(fileName) };
            JObject json = JObject.Parse(text);
            string className = (string)json["$class"];
            Type type = className == null ? wanted : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
                return new TextAsset(text) { bytes = bytes, name = Path.GetFileNameWithoutExtension(fileName) };
            ScriptableObject so = ScriptableObject.CreateInstance(type);
            json.Remove("$class");
            JsonUtility.FromJsonOverwrite(json.ToString(), so);
            so.name = Path.GetFileNameWithoutExtension(fileName);
            return so;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    /// <summary>Keys, buttons and touches are set by a host or test; the down and up flags last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly List<Touch> s_touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }

        public static void PressKey(KeyCode key) { if (s_held.Add(key)) s_down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (s_held.Remove(key)) s_up.Add(key); }
        public static void SetTouches(params Touch[] touches) { s_touches.Clear(); s_touches.AddRange(touches); }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return s_down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return s_up.Contains(KeyCode.Mouse0 + button); }
        public static int touchCount => s_touches.Count;
        public static Touch GetTouch(int index) { return s_touches[index]; }

        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }

        internal static void Reset() { s_held.Clear(); s_down.Clear(); s_up.Clear(); s_touches.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get; private set; }
        public static bool fullScreen { get; set; }
        public static Rect safeArea => new Rect(0, 0, width, height);

        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }

        /// <summary>Stand-in call: the dots per inch a device reports.</summary>
        public static void SetDpi(float value) { dpi = value; }

        internal static void Reset() { width = 1920; height = 1080; dpi = 96f; }

        static Screen() { Reset(); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; }
        public static int graphicsShaderLevel { get; set; }
        public static int processorCount { get; set; }
        public static int systemMemorySize { get; set; }
        public static string deviceModel { get; set; }

        internal static void Reset() { operatingSystem = "Linux"; graphicsShaderLevel = 50; processorCount = Environment.ProcessorCount; systemMemorySize = 8192; deviceModel = "PC"; }

        static SystemInfo() { Reset(); }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
