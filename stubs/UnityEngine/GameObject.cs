// Stand-in for UnityEngine.GameObject: active flags, tag, layer, scene, components and messages by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Holds a game object's components, active flag, tag and layer, and walks its Transform chain
    /// for the active-in-hierarchy check, component lookups, messages and Find. Each constructor
    /// attaches a Transform, or a RectTransform when one is asked for, through EngineLoop. It then
    /// adds the object to the roots of the scene EngineLoop picks and registers it. CreateDetached
    /// skips the scene, so a prefab or a clone being built starts in none. Lookups pass over
    /// components marked destroyed.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene; // set on roots only; a root with none is a prefab
        Transform m_Transform;

        /// <summary>
        /// Any string can be set here with no check, while Unity's tag setter throws for a tag that
        /// is not defined.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept, while Unity's layer setter logs an error for a value outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
            : this(name, components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        GameObject(string name, Type transformType, bool placeInScene)
        {
            this.name = name;
            m_Transform = (Transform)EngineLoop.Attach(this, transformType);
            if (placeInScene)
            {
                m_Scene = EngineLoop.TargetSceneForNewObjects();
                if (m_Scene != null) m_Scene.roots.Add(this);
            }
            EngineLoop.Register(this);
        }

        /// <summary>A root that lives in no scene (a prefab, or a clone being built).</summary>
        internal static GameObject CreateDetached(string name, Type transformType)
        {
            return new GameObject(name, transformType, false);
        }

        public Transform transform { get { return m_Transform; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public Scene scene { get { return new Scene(m_Transform.root.gameObject.m_Scene); } }

        /// <summary>True when the object lives in a loaded scene (not a prefab).</summary>
        internal bool InLoadedScene
        {
            get { SceneData s = m_Transform.root.gameObject.m_Scene; return s != null && s.loaded; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshHierarchy(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = EngineLoop.Attach(this, componentType);
            EngineLoop.RefreshComponent(c);
            return c;
        }

        static bool Usable(Component c) { return !c.m_Destroyed; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (Usable(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.Where(c => Usable(c) && c is T).Cast<T>().ToArray();
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_Transform.Children.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in SelfAndDescendants(includeInactive))
            {
                T c = go.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null && !c.Equals(null)) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Messages.SendTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in SelfAndDescendants(false).ToArray())
                received |= Messages.SendTo(go, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in EngineLoop.LiveRoots())
                {
                    if (root.name != parts[0] || !root.activeInHierarchy) continue;
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject root in EngineLoop.LiveRoots())
                foreach (GameObject go in root.SelfAndDescendants(false))
                    if (go.name == name) return go;
            return null;
        }

        internal override Object CloneForInstantiate() { throw new InvalidOperationException(); }
    }
}
