// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour. Engine messages (Awake, Start, Update, ...)
// are found by name through reflection by EngineLoop, as the engine does; nothing here is virtual.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.transform; } }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        /// <summary>
        /// This only compares strings, so an undefined tag just gives false, whereas Unity reports
        /// an error when the tag is not defined in the tag manager.
        /// </summary>
        public bool CompareTag(string t) { return m_GameObject.tag == t; }

        /// <summary>Whether the engine should treat this component as enabled (Behaviour.enabled; always for others).</summary>
        internal virtual bool EnabledFlag { get { return true; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }

        internal override Object CloneForInstantiate() { throw new InvalidOperationException(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject != null) EngineLoop.RefreshComponent(this);
            }
        }

        internal override bool EnabledFlag { get { return m_Enabled; } }

        public bool isActiveAndEnabled { get { return m_Enabled && m_EnableCalled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object res = Messages.Invoke(this, methodName, value);
            IEnumerator routine = res as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            Coroutine co = Coroutines.Start(this, routine);
            if (co != null) co.methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine, null, null); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, null, routine, null); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, null, null, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        public void Invoke(string methodName, float time) { Invoker.Add(this, methodName, time); }
        public bool IsInvoking(string methodName) { return Invoker.Pending(this, methodName); }
        public void CancelInvoke(string methodName) { Invoker.Cancel(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
