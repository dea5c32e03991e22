// Plain stand-in for Unity's SceneManager (engine not on any registry): scenes by name and build index, load, unload.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_handle;
        internal string m_name;
        internal int m_buildIndex;

        public string name { get { return m_name; } }
        public int buildIndex { get { return m_buildIndex; } }
        public int handle { get { return m_handle; } }
        public bool isLoaded { get { int h = m_handle; return SceneManager.s_loaded.Any(s => s.m_handle == h); } }
        public bool IsValid() { return m_handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return PlayerLoop.AllGameObjects().Where(g => g.transform.parent == null && g.m_scene.m_handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            // Only the file name without its extension is compared against the build list, so
            // "Assets/A/Level.unity" and "Assets/B/Level.unity" give the same index. Unity matches
            // the scene path.
            return Array.IndexOf(SceneManager.s_buildScenes, System.IO.Path.GetFileNameWithoutExtension(scenePath));
        }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> s_loaded = new List<Scene>();
        internal static string[] s_buildScenes = new string[0];
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static int s_nextHandle = 1;
        static Scene s_active;
        static Scene? s_loading;
        static readonly List<Action> s_pending = new List<Action>();
        internal static readonly Scene DontDestroyScene = new Scene { m_handle = -1, m_name = "DontDestroyOnLoad", m_buildIndex = -1 };

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount { get { return s_loaded.Count; } }
        public static int sceneCountInBuildSettings { get { return s_buildScenes.Length; } }
        internal static Scene SceneForNewObjects
        {
            get
            {
                if (s_loading.HasValue) return s_loading.Value;
                if (!s_active.IsValid()) s_active = NewScene("Untitled", -1, true);
                return s_active;
            }
        }

        static Scene NewScene(string name, int buildIndex, bool add)
        {
            var s = new Scene { m_handle = s_nextHandle++, m_name = name, m_buildIndex = buildIndex };
            if (add) s_loaded.Add(s);
            return s;
        }

        public static Scene GetActiveScene() { return SceneForNewObjects; }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = s_active;
            s_active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return s_loaded[index]; }
        public static Scene GetSceneByName(string name) { return s_loaded.FirstOrDefault(s => s.name == name); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { return s_loaded.FirstOrDefault(s => s.buildIndex == buildIndex); }

        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= s_buildScenes.Length) throw new ArgumentException("Scene with build index " + buildIndex + " couldn't be loaded because it is not in the build settings");
            return s_buildScenes[buildIndex];
        }
        static int IndexOf(string name)
        {
            int i = Array.IndexOf(s_buildScenes, name);
            // An unknown name only gives a warning here, and the load still goes ahead as an empty
            // scene. Unity logs an error and loads nothing.
            if (i < 0 && !s_builders.ContainsKey(name)) Debug.LogWarning("Scene '" + name + "' is not in the build settings; it loads empty.");
            return i;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex), mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            int index = IndexOf(sceneName);
            s_pending.Add(() => Load(sceneName, index, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneOperation(() => Load(sceneName, IndexOf(sceneName), mode));
            PlayerLoop.s_operations.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int buildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(buildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // This stub will unload the only loaded scene, which leaves s_loaded empty and
            // s_active pointing at the removed scene. Unity refuses to unload the last loaded
            // scene.
            if (!scene.isLoaded) return null;
            var op = new SceneOperation(() => Unload(scene));
            PlayerLoop.s_operations.Add(op);
            return op;
        }

        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                Action a = s_pending[0];
                s_pending.RemoveAt(0);
                a();
            }
        }

        static void Unload(Scene scene)
        {
            foreach (GameObject go in scene.GetRootGameObjects()) go.DestroyNow();
            s_loaded.RemoveAll(s => s.m_handle == scene.m_handle);
            if (s_active == scene && s_loaded.Count > 0) s_active = s_loaded[0];
            sceneUnloaded?.Invoke(scene);
        }

        internal static Scene Load(string name, int buildIndex, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                PlayerLoop.FlushDestroy();
                foreach (Scene old in s_loaded.ToArray()) Unload(old);
                s_active = default(Scene);
            }
            Scene scene = NewScene(name, buildIndex, true);
            if (mode == LoadSceneMode.Single) s_active = scene;
            s_loading = scene;
            try { if (s_builders.TryGetValue(name, out Action build)) build(); }
            finally { s_loading = null; }
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        internal static void Reset()
        {
            s_loaded.Clear(); s_pending.Clear(); s_builders.Clear();
            s_active = default(Scene); s_loading = null;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }

        sealed class SceneOperation : AsyncOperation
        {
            readonly Action m_action;
            public SceneOperation(Action action) { m_action = action; }
            internal override void Tick()
            {
                // Progress rises by a fixed 0.3 per frame until it reaches 0.9 (0.3, 0.6, 0.9),
                // and the load runs on the fourth Tick at the earliest. In Unity, progress follows
                // the real loading work.
                if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return; }
                if (!allowSceneActivation) return;
                m_action();
                Complete();
            }
        }
    }
}
