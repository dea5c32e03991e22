// Plain stand-in for Unity's UnityEvent and UnityAction (engine not on any registry): members the game calls only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Persistent calls stand for the listeners wired in the Inspector: they run first and survive
    // RemoveAllListeners. Like Unity's, one on a method of a UnityEngine.Object is kept as target and
    // method name, so Instantiate points a clone's call at the cloned target; runtime listeners are not
    // copied. A listener whose target object is destroyed is skipped, as in Unity.
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class PersistentCall
        {
            public Object target;
            public string methodName;
            [NonSerialized] public Delegate call;
        }

        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        private List<Delegate> Runtime { get { return m_RuntimeCalls ??= new List<Delegate>(); } }

        protected void AddCall(Delegate call) { if (call != null) Runtime.Add(call); }
        protected void RemoveCall(Delegate call)
        {
            if (call != null) Runtime.RemoveAll(c => c.Target == call.Target && c.Method == call.Method);
        }
        protected void AddPersistentCall(Delegate call)
        {
            if (call == null) return;
            var target = call.Target as Object;
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = target is null ? null : call.Method.Name, call = call });
        }

        // Listeners added or removed during an Invoke take effect from the next Invoke.
        protected IEnumerable<Delegate> PrepareInvoke(Type actionType)
        {
            var calls = new List<Delegate>();
            foreach (var p in m_PersistentCalls)
            {
                if (p.call == null && !(p.target is null) && p.methodName != null) p.call = Bind(actionType, p.target, p.methodName);
                if (p.call != null) calls.Add(p.call);
            }
            calls.AddRange(Runtime);
            return calls.Where(c => !(c.Target is Object o) || o != null);
        }

        private static Delegate Bind(Type actionType, Object target, string methodName)
        {
            Type[] parameters = actionType.GetMethod("Invoke").GetParameters().Select(p => p.ParameterType).ToArray();
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null) return Delegate.CreateDelegate(actionType, target, m);
            }
            return null;
        }

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public void RemoveAllListeners() { Runtime.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        // Stand-in only: a listener as if set in the Inspector.
        public void AddPersistentListener(UnityAction call) { AddPersistentCall(call); }
        public void Invoke() { foreach (var c in PrepareInvoke(typeof(UnityAction))) ((UnityAction)c)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistentCall(call); }
        public void Invoke(T0 arg0) { foreach (var c in PrepareInvoke(typeof(UnityAction<T0>))) ((UnityAction<T0>)c)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void AddPersistentListener(UnityAction<T0, T1> call) { AddPersistentCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (var c in PrepareInvoke(typeof(UnityAction<T0, T1>))) ((UnityAction<T0, T1>)c)(arg0, arg1); }
    }
}
