// Stand-in for the engine's scene management, written for this project. A host registers what each scene holds
// with SceneManager.RegisterScene; loading builds it as a scene file would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_handle;
        internal string m_name;

        public string name => m_name;
        public bool isLoaded => SceneManager.s_loaded.Contains(this);
        public bool IsValid() { return m_handle != 0; }

        public GameObject[] GetRootGameObjects()
        {
            Scene self = this;
            return Engine.AllGameObjects().Where(g => g.transform.parent == null && g.scene == self).ToArray();
        }

        public bool Equals(Scene other) { return m_handle == other.m_handle; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return m_handle; }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action<Scene>> s_builders = new Dictionary<string, Action<Scene>>();
        internal static readonly List<Scene> s_loaded = new List<Scene>();
        static int s_nextHandle;
        static Scene s_active, s_building;
        internal static Scene DontDestroyScene;

        /// <summary>Stand-in call: what loading the named scene builds (its objects, as the scene file holds them).</summary>
        public static void RegisterScene(string sceneName, Action<Scene> build) { s_builders[sceneName] = build; }

        internal static Scene SceneForNewObjects => s_building.IsValid() ? s_building : s_active;

        static Scene NewScene(string sceneName) { return new Scene { m_handle = ++s_nextHandle, m_name = sceneName }; }

        internal static void Reset()
        {
            s_builders.Clear(); s_loaded.Clear();
            s_building = default;
            DontDestroyScene = NewScene("DontDestroyOnLoad");
            s_active = NewScene("Untitled");
            s_loaded.Add(s_active);
        }

        static SceneManager() { Reset(); }

        public static Scene GetActiveScene() { return s_active; }

        public static Scene GetSceneByName(string sceneName) { return s_loaded.FirstOrDefault(s => s.name == sceneName); }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }

        /// <summary>The load takes effect at the start of the next frame, as in the engine.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Engine.s_nextFrame.Add(() => { LoadNow(sceneName, mode); op.isDone = true; });
            return op;
        }

        static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            Scene scene = NewScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in s_loaded.ToArray())
                {
                    foreach (GameObject go in old.GetRootGameObjects()) Engine.DestroyNow(go);
                    s_loaded.Remove(old);
                }
                s_active = scene;
            }
            s_loaded.Add(scene);
            // Each load writes to the log here, which Unity does not do.
            Debug.Log("Scene loaded: " + sceneName + " (" + mode + ")");
            // A name with no registered builder still loads as an empty scene, and in Single mode
            // the old scenes are already cleared by then. Unity reports an error and loads nothing
            // for a scene that is not in the build.
            if (s_builders.TryGetValue(sceneName, out Action<Scene> build))
            {
                Scene outer = s_building;
                s_building = scene;
                try { build(scene); }
                finally { s_building = outer; }
            }
        }
    }
}
