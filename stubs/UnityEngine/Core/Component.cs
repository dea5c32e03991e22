// Plain stand-in for Unity's Component, Behaviour and MonoBehaviour (engine not on any registry).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public override string name { get { return m_gameObject != null ? m_gameObject.name : base.name; } set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; } }

        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public bool TryGetComponent<T>(out T component) { return m_gameObject.TryGetComponent(out component); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, value, options); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            // Destroying a Transform here destroys its whole GameObject. Unity instead refuses to
            // destroy a Transform, logs an error and leaves the object as it was.
            if (this is Transform) { m_gameObject.DestroyNow(); return; }
            if (m_gameObject.activeInHierarchy) PlayerLoop.Deactivate(this);
            PlayerLoop.Destroyed(this);
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken, m_started, m_isEnabledCalled;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_gameObject == null || !m_awoken || m_destroyed || !m_gameObject.activeInHierarchy) return;
                if (value) PlayerLoop.Enable(this); else PlayerLoop.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)Messages.Invoke(this, methodName, value);
            var c = StartCoroutine(routine);
            if (c != null) c.m_methodName = methodName;
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop();
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_methodName == methodName) c.Stop();
        }
        public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.NewInstance(type);
            Cloner.InitSerializedFields(so);
            so.name = "";
            so.Created();
            return so;
        }
        internal static ScriptableObject CreateInstanceUnawake(Type type)
        {
            var so = (ScriptableObject)Cloner.NewInstance(type);
            so.name = "";
            return so;
        }
        internal void Created()
        {
            Messages.Send(this, "Awake", null);
            Messages.Send(this, "OnEnable", null);
        }
        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            Messages.Send(this, "OnDisable", null);
            Messages.Send(this, "OnDestroy", null);
            m_destroyed = true;
        }
    }
}
