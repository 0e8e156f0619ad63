// Stand-in for UnityEngine.SceneManagement: the build list the host sets, loading single or additive (at the
// end of the frame, as the engine does), async loads with allowSceneActivation, unloading, the active scene.
// A loaded scene is empty unless the host or a test registered a builder for its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int s_NextHandle;
        internal readonly int handle = ++s_NextHandle;
        internal string name;
        internal int buildIndex = -1;
        internal bool loaded;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data != null ? m_Data.name : null; } }
        public int buildIndex { get { return m_Data != null ? m_Data.buildIndex : -1; } }
        public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }
        public int handle { get { return m_Data != null ? m_Data.handle : 0; } }
        public bool IsValid() { return m_Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            return m_Data != null ? m_Data.roots.Where(r => !r.m_Destroyed).ToArray() : new GameObject[0];
        }

        public static bool operator ==(Scene a, Scene b) { return ReferenceEquals(a.m_Data, b.m_Data); }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        sealed class Operation
        {
            public string name;
            public bool unload;
            public LoadSceneMode mode;
            public AsyncOperation op;
        }

        static string[] s_BuildList = new string[0];
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<Operation> s_Operations = new List<Operation>();
        static SceneData s_Active;
        static SceneData s_DontDestroy;
        static SceneData s_Building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void ResetScenes()
        {
            s_BuildList = new string[0];
            s_Builders.Clear();
            s_Loaded.Clear();
            s_Operations.Clear();
            s_Building = null;
            s_DontDestroy = null;
            s_Active = new SceneData { name = "Untitled", loaded = true };
            s_Loaded.Add(s_Active);
            sceneLoaded = null;
            activeSceneChanged = null;
        }

        internal static void SetBuildList(string[] names) { s_BuildList = names.ToArray(); }

        internal static void RegisterBuilder(string name, Action builder) { s_Builders[name] = builder; }

        internal static SceneData TargetScene() { return s_Building ?? s_Active; }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            foreach (SceneData s in s_Loaded.ToArray()) if (s.loaded) yield return s;
            if (s_DontDestroy != null) yield return s_DontDestroy;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.m_Scene == null) return;
            if (s_DontDestroy == null) s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };
            root.m_Scene.roots.Remove(root);
            root.m_Scene = s_DontDestroy;
            s_DontDestroy.roots.Add(root);
        }

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(s_Loaded.FirstOrDefault(s => s.name == name || Path.GetFileNameWithoutExtension(name ?? "") == s.name));
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene(s_Loaded.FirstOrDefault(s => s.buildIndex == buildIndex));
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded || !s_Loaded.Contains(scene.m_Data)) return false;
            Scene previous = GetActiveScene();
            s_Active = scene.m_Data;
            if (activeSceneChanged != null && previous != scene) activeSceneChanged(previous, scene);
            return true;
        }

        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= s_BuildList.Length)
                throw new ArgumentException("Scene with build index " + buildIndex + " couldn't be loaded because it is not in the build settings.");
            return s_BuildList[buildIndex];
        }

        internal static string PathOf(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < s_BuildList.Length ? s_BuildList[buildIndex] : "";
        }

        internal static int IndexOf(string name)
        {
            return Array.FindIndex(s_BuildList, n => n == name || Path.GetFileNameWithoutExtension(n) == name);
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Enqueue(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Enqueue(sceneName, mode);
        }

        static AsyncOperation Enqueue(string sceneName, LoadSceneMode mode)
        {
            if (IndexOf(sceneName) < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            Operation o = new Operation { name = sceneName, mode = mode, op = new AsyncOperation() };
            s_Operations.Add(o);
            return o.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return Unload(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Unload(scene); }

        static AsyncOperation Unload(Scene scene)
        {
            if (scene.m_Data == null || !scene.m_Data.loaded) return null;
            Operation o = new Operation { name = scene.name, unload = true, op = new AsyncOperation() };
            s_Operations.Add(o);
            return o.op;
        }

        /// <summary>Runs the queued loads and unloads; called by the loop at the end of the frame.</summary>
        internal static void ProcessOperations()
        {
            foreach (Operation o in s_Operations.ToArray())
            {
                if (!o.unload && !o.op.allowSceneActivation)
                {
                    o.op.progress = 0.9f;
                    continue;
                }
                s_Operations.Remove(o);
                if (o.unload) DoUnload(o.name);
                else DoLoad(o.name, o.mode);
                o.op.Complete();
            }
        }

        static void DoUnload(string name)
        {
            SceneData s = s_Loaded.FirstOrDefault(x => x.name == name && x.loaded);
            if (s == null) return;
            foreach (GameObject root in s.roots.ToArray()) EngineLoop.DestroyNow(root);
            s.loaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s)
            {
                s_Active = s_Loaded.FirstOrDefault();
                if (s_Active == null)
                {
                    s_Active = new SceneData { name = "Untitled", loaded = true };
                    s_Loaded.Add(s_Active);
                }
            }
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in s_Loaded.ToArray()) DoUnload(old.name);
            int index = IndexOf(name);
            SceneData s = new SceneData { name = Path.GetFileNameWithoutExtension(s_BuildList[index]), buildIndex = index };
            s_Loaded.Add(s);
            if (mode == LoadSceneMode.Single || s_Loaded.Count(x => x.loaded) == 0)
            {
                s_Loaded.RemoveAll(x => x.name == "Untitled" && x.buildIndex < 0 && x.roots.Count == 0 && x != s);
                s_Active = s;
            }
            Action builder;
            if (s_Builders.TryGetValue(s.name, out builder))
            {
                SceneData previous = s_Building;
                s_Building = s;
                try { builder(); }
                finally { s_Building = previous; }
            }
            s.loaded = true;
            foreach (GameObject root in s.roots.ToArray()) EngineLoop.RefreshHierarchy(root);
            if (sceneLoaded != null) sceneLoaded(new Scene(s), mode);
            // The older message, sent to every active object with the loaded scene's build index.
            foreach (GameObject go in EngineLoop.AllGameObjects().ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy && go.InLoadedScene) Messages.SendTo(go, "OnLevelWasLoaded", index);
        }
    }

    public static class SceneUtility
    {
        // The build list's entry at that index, or an empty string past its ends.
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return SceneManager.PathOf(buildIndex);
        }

        public static int GetBuildIndexByScenePath(string scenePath)
        {
            return SceneManager.IndexOf(Path.GetFileNameWithoutExtension(scenePath));
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_AllowSceneActivation = true;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            if (completed != null) completed(this);
        }
    }
}
