// Stand-in for the Unity engine's SceneManager, Scene and LoadSceneMode (loads take effect at the end of the frame).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int s_next;
        public string name;
        public int handle = ++s_next;
        public bool loaded = true;
    }

    public struct Scene
    {
        internal readonly SceneData m_data;
        internal Scene(SceneData d) { m_data = d; }
        public string name => m_data?.name;
        public bool isLoaded => m_data != null && m_data.loaded;
        public int handle => m_data?.handle ?? 0;
        /// <summary>
        /// Always -1 in this stub, unlike Unity, which gives the scene's index in the build
        /// settings.
        /// </summary>
        public int buildIndex => -1;
        /// <summary>
        /// The path is built from the scene name under a fixed folder, where Unity reports the
        /// scene asset's actual path.
        /// </summary>
        public string path => m_data == null ? "" : "Assets/Scenes/" + m_data.name + ".unity";
        public bool IsValid() => m_data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in Engine.Live()) if (g.m_scene == m_data && g.m_transform.m_parent == null) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;
        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        sealed class Op { public string name; public bool load; public LoadSceneMode mode; public AsyncOperation async; public SceneData target; }

        internal static SceneData s_active;
        internal static readonly SceneData s_ddol = new SceneData { name = "DontDestroyOnLoad" };
        static readonly List<SceneData> s_loaded = new List<SceneData>();
        static readonly List<Op> s_ops = new List<Op>();

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_loaded.Clear();
            s_ops.Clear();
            s_active = new SceneData { name = "" };
            s_loaded.Add(s_active);
        }

        public static int sceneCount => s_loaded.Count;
        public static Scene GetActiveScene() => new Scene(s_active);
        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(s_loaded.Find(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase)));
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_data == null || !s_loaded.Contains(scene.m_data)) return false;
            s_active = scene.m_data;
            return true;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => s_ops.Add(new Op { name = sceneName, load = true, mode = mode });
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Op op = new Op { name = sceneName, load = true, mode = mode, async = new AsyncOperation() };
            s_ops.Add(op);
            return op.async;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
            Op op = new Op { name = scene.name, target = scene.m_data, async = new AsyncOperation() };
            s_ops.Add(op);
            return op.async;
        }

        // End of frame: the queued loads and unloads take effect, and those asked for meanwhile (in an Awake) too.
        internal static void Process()
        {
            List<Op> seen = new List<Op>();
            for (Op op; (op = s_ops.Find(o => !seen.Contains(o))) != null; seen.Add(op))
            {
                if (op.async != null && !op.async.allowSceneActivation) { op.async.progress = 0.9f; continue; }
                s_ops.Remove(op);
                if (op.load) Load(op.name, op.mode);
                else if (op.target.loaded)
                {
                    if (s_loaded.Count == 1) { Debug.LogError("Unloading the last loaded scene is not supported"); continue; }
                    DestroyScene(op.target);
                }
                op.async?.Finish();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            SceneData prev = s_active, s = new SceneData { name = name };
            s_loaded.Add(s);
            s_active = s;
            Engine.BeginBuild();
            try
            {
                bool ok = true;
                Engine.Guard(() => ok = Engine.SceneBuilder == null || Engine.SceneBuilder(name));
                if (!ok)
                {
                    DestroyScene(s);
                    s_active = prev;
                    Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    return;
                }
                if (mode == LoadSceneMode.Additive) s_active = prev;
                else foreach (SceneData old in s_loaded.ToArray()) if (old != s) DestroyScene(old);
            }
            finally { Engine.EndBuild(); }
        }

        static void DestroyScene(SceneData s)
        {
            foreach (GameObject g in new List<GameObject>(Engine.Live()))
                if (g.m_scene == s && g.m_transform.m_parent == null) Engine.DestroyNow(g);
            s.loaded = false;
            s_loaded.Remove(s);
            if (s_active == s && s_loaded.Count > 0) s_active = s_loaded[0];
        }
    }
}
