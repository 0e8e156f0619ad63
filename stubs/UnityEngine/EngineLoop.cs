// Stand-in for the engine's player loop. Not a Unity API: the host and the tests drive frames through
// EngineLoop.Step. It keeps the live objects, sends the engine messages in Unity's order (Awake and OnEnable
// when an active object is created or activated, OnApplicationFocus/OnApplicationPause when the host said so
// (see EngineInput), Start before the first Update, Update, Invoke, coroutines, LateUpdate,
// Application.onBeforeRender, each enabled camera's OnPreRender, OnPostRender and OnRenderImage on its object,
// OnGUI, end-of-frame coroutines, then destruction and scene loads at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_AllGameObjects = new List<GameObject>();
        static readonly List<Component> s_Awoken = new List<Component>();
        static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_TimedDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();

        /// <summary>Raised at the start of every frame, before any Update (stand-ins that poll devices hook it).</summary>
        public static event Action FrameStarted;

        /// <summary>Raised once a frame after Update and coroutines, before LateUpdate, with the scaled delta time.</summary>
        internal static event Action<float> Advance;

        /// <summary>Raised by Reset so stand-ins can clear their static state.</summary>
        internal static event Action Resetting;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Clears every object, scene, resource and input state; tests call it first.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject go in s_AllGameObjects.ToArray())
            {
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
            s_AllGameObjects.Clear();
            s_Awoken.Clear();
            s_StartQueue.Clear();
            s_PendingDestroy.Clear();
            s_TimedDestroy.Clear();
            s_Resources.Clear();
            Coroutines.Clear();
            Invoker.Clear();
            SceneManager.ResetScenes();
            Time.ResetTime();
            Random.InitState(1);
            Input.ResetState();
            QuitRequested = false;
            Application.SetPersistentDataPath(persistentDataPath);
            PlayerPrefs.Reload();
            if (Resetting != null) Resetting();
        }

        static EngineLoop() { SceneManager.ResetScenes(); }

        public static void SetBuildList(params string[] sceneNames) { SceneManager.SetBuildList(sceneNames); }

        /// <summary>The builder creates the scene's objects when the scene loads (a loaded scene is otherwise empty).</summary>
        public static void RegisterScene(string name, Action builder) { SceneManager.RegisterBuilder(name, builder); }

        /// <summary>What Resources.Load returns for that path.</summary>
        public static void RegisterResource(string path, Object obj) { s_Resources[path] = obj; }

        internal static Object LoadResource(string path)
        {
            Object o;
            return s_Resources.TryGetValue(path, out o) ? o : null;
        }

        internal static IEnumerable<Object> AllResources() { return s_Resources.Values; }

        /// <summary>A root GameObject that lives in no scene and gets no messages: a prefab.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return GameObject.CreateDetached(name, typeof(Transform));
        }

        /// <summary>Runs one frame.</summary>
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            if (FrameStarted != null) FrameStarted();
            foreach (KeyValuePair<string, bool> change in EngineInput.TakeApplicationChanges())
            {
                // Switching to another application frees a locked cursor, as the player does.
                if (change.Key == "OnApplicationFocus" && !change.Value)
                {
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                }
                CallOnStarted(change.Key, change.Value);
            }

            ProcessStarts();
            CallOnStarted("FixedUpdate");
            ProcessStarts();
            CallOnStarted("Update");
            Invoker.Run();
            Coroutines.Run(false);
            if (Advance != null) Advance(Time.deltaTime);
            ProcessStarts();
            CallOnStarted("LateUpdate");
            Application.RaiseBeforeRender();
            Render();
            CallOnStarted("OnGUI");
            Coroutines.Run(true);

            EndOfFrame();
        }

        /// <summary>Runs frames of deltaTime until the given seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
        }

        static void EndOfFrame()
        {
            for (int i = s_TimedDestroy.Count - 1; i >= 0; i--)
            {
                if (s_TimedDestroy[i].Value <= Time.time)
                {
                    s_PendingDestroy.Add(s_TimedDestroy[i].Key);
                    s_TimedDestroy.RemoveAt(i);
                }
            }
            ProcessDestroys();
            SceneManager.ProcessOperations();
            ProcessDestroys();
            s_Awoken.RemoveAll(c => c.m_Destroyed);
        }

        static void ProcessDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        static void ProcessStarts()
        {
            while (s_StartQueue.Count > 0)
            {
                Component c = s_StartQueue[0];
                s_StartQueue.RemoveAt(0);
                if (c.m_Started || !IsLiveAndEnabled(c)) continue;
                c.m_Started = true;
                object res = Messages.Invoke(c, "Start", null);
                IEnumerator routine = res as IEnumerator;
                if (routine != null && c is MonoBehaviour) Coroutines.Start((MonoBehaviour)c, routine);
            }
        }

        static void CallOnStarted(string message, object arg = null) { CallOn(s_Awoken.ToArray(), message, arg); }

        static void CallOn(IEnumerable<Component> components, string message, object arg = null)
        {
            foreach (Component c in components)
            {
                if (c.m_Started && IsLiveAndEnabled(c) && Messages.Has(c.GetType(), message))
                    Messages.Invoke(c, message, arg);
            }
        }

        /// <summary>Nothing is drawn, but each enabled camera sends its render messages to the scripts on its object.
        /// Image effects run in component order, each one's destination the next one's source; the last writes the
        /// camera's target texture (null: the screen).</summary>
        static void Render()
        {
            foreach (Camera cam in LiveObjects(typeof(Camera)).ToArray())
            {
                if (!IsLiveAndEnabled(cam)) continue;
                Component[] scripts = cam.gameObject.m_Components.Where(c => c is MonoBehaviour).ToArray();
                CallOn(scripts, "OnPreRender");
                CallOn(scripts, "OnPostRender");
                Component[] effects = scripts.Where(c => c.m_Started && IsLiveAndEnabled(c) && Messages.Has(c.GetType(), "OnRenderImage", true)).ToArray();
                RenderTexture source = new RenderTexture(Screen.width, Screen.height, 24);
                for (int i = 0; i < effects.Length; i++)
                {
                    RenderTexture destination = i == effects.Length - 1 ? cam.targetTexture : new RenderTexture(Screen.width, Screen.height, 24);
                    Messages.Invoke(effects[i], "OnRenderImage", source, destination);
                    source = destination;
                }
            }
        }

        internal static bool IsLive(Component c)
        {
            return !c.m_Destroyed && c.m_GameObject != null && c.m_GameObject.InLoadedScene && c.m_GameObject.activeInHierarchy;
        }

        internal static bool IsLiveAndEnabled(Component c) { return IsLive(c) && c.EnabledFlag; }

        internal static void Register(GameObject go) { s_AllGameObjects.Add(go); }

        internal static IEnumerable<GameObject> AllGameObjects() { return s_AllGameObjects; }

        internal static Component Attach(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type t = req.m_Type0;
                if (go.GetComponent(t) == null && !(go.transform != null && t == typeof(Transform)))
                    go.AddComponent(t);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        internal static SceneData TargetSceneForNewObjects() { return SceneManager.TargetScene(); }

        /// <summary>Sends Awake/OnEnable or OnDisable as the component's live state now requires.</summary>
        internal static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed) return;
            bool live = IsLive(c);
            if (live && !c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Awoken.Add(c);
                Messages.Invoke(c, "Awake", null);
                if (c.m_Destroyed || c.m_PendingDestroy && !IsLive(c)) return;
                live = IsLive(c);
            }
            bool wantEnabled = live && c.EnabledFlag;
            if (wantEnabled && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                Messages.Invoke(c, "OnEnable", null);
                if (!c.m_Started) s_StartQueue.Add(c);
            }
            else if (!wantEnabled && c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Messages.Invoke(c, "OnDisable", null);
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToArray())
                foreach (Component c in g.m_Components.ToArray())
                    RefreshComponent(c);
        }

        /// <summary>Live objects of a type: in loaded scenes, on active GameObjects, not destroyed.</summary>
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (GameObject root in LiveRoots())
            {
                foreach (GameObject go in root.SelfAndDescendants(false))
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (Component c in go.m_Components.ToArray())
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static IEnumerable<GameObject> LiveRoots()
        {
            foreach (SceneData s in SceneManager.LoadedScenes())
                foreach (GameObject root in s.roots.ToArray())
                    if (!root.m_Destroyed) yield return root;
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f)
            {
                s_TimedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
                return;
            }
            if (obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) TearDown(c);
                Transform p = go.transform.parent;
                if (p != null) p.Children.Remove(go.transform);
                else if (go.m_Scene != null) go.m_Scene.roots.Remove(go);
                go.m_Destroyed = true;
                s_AllGameObjects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                TearDown(comp);
                comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void TearDown(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                Messages.Invoke(c, "OnDisable", null);
            }
            if (c.m_Awoken) Messages.Invoke(c, "OnDestroy", null);
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb);
            }
        }
    }
}
