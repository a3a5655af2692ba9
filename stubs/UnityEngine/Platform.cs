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
    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10 }

    public static class Application
    {
        static string s_persistentDataPath;

        public static string persistentDataPath
        {
            get => s_persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
            // Unity's persistentDataPath is read-only. Setting it here also drops the cached
            // PlayerPrefs, so they load again from the new folder.
            set { s_persistentDataPath = value; PlayerPrefs.Reset(); }
        }

        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string version { get; set; } = "1.0";
        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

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
                            s_values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Value<float>();
                }
                return s_values;
            }
        }

        internal static void Reset() { s_values = null; }

        /// <summary>
        /// Each set writes the whole file straight away, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is float || v is int) ? Convert.ToSingle(v) : defaultValue; }
    }

    /// <summary>Objects a host or test registered under a path, else Resources/&lt;path&gt;.json beside the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        /// <summary>Stand-in call: makes the object loadable at the path, as an asset in a Resources folder is.</summary>
        public static void Register(string path, Object asset) { s_registered[path] = asset; }

        internal static void Reset() { s_registered.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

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
        None = 0, Escape = 27, Space = 32, C = 99, F2 = 283, F12 = 293, Mouse0 = 323
    }

    /// <summary>Keys, buttons and touches are set by a host or test; the down and up flags last one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void PressKey(KeyCode key) { if (s_held.Add(key)) s_down.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (s_held.Remove(key)) s_up.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }
        public static bool GetMouseButton(int button) { return s_held.Contains(KeyCode.Mouse0 + button); }
        /// <summary>Stand-in value: the fingers on the screen, set by a host or test.</summary>
        public static int touchCount { get; set; }

        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }

        internal static void Reset() { s_held.Clear(); s_down.Clear(); s_up.Clear(); touchCount = 0; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get; private set; }

        /// <summary>
        /// The fullscreen flag is ignored here, whereas Unity uses it to switch the window mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }

        /// <summary>Stand-in call: the dots per inch a device reports.</summary>
        public static void SetDpi(float value) { dpi = value; }

        /// <summary>
        /// dpi is a fixed 96 here until SetDpi is called, whereas Unity reports the device's value.
        /// </summary>
        internal static void Reset() { width = 1920; height = 1080; dpi = 96f; }

        static Screen() { Reset(); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get; set; }
        public static int graphicsShaderLevel { get; set; }
        public static int processorCount { get; set; }

        /// <summary>
        /// operatingSystem and graphicsShaderLevel are fixed values here rather than read from the
        /// machine as in Unity; only processorCount comes from the machine.
        /// </summary>
        internal static void Reset() { operatingSystem = "Linux"; graphicsShaderLevel = 50; processorCount = Environment.ProcessorCount; }

        static SystemInfo() { Reset(); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
