// Plain stand-in for Unity's player loop (engine not on any registry): messages in Unity's order, frames, destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            found = list.ToArray();
            s_cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(object target, string name) { return Methods(target.GetType(), name).Length > 0; }

        internal static object Invoke(object target, string name, object arg)
        {
            MethodInfo[] methods = Methods(target.GetType(), name);
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1) && (arg == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 1 && arg == null && !x.GetParameters()[0].ParameterType.IsValueType)
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new[] { arg };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // Calls a message; a coroutine-returning Start and the like run as coroutines.
        internal static bool Send(object target, string name, object arg)
        {
            if (!Has(target, name)) return false;
            object result = Invoke(target, name, arg);
            if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            return true;
        }
    }

    static class PlayerLoop
    {
        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> s_destroyLater = new List<(Object, float)>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        internal static readonly List<Action> s_endOfFrame = new List<Action>();

        class Invocation { public MonoBehaviour target; public string method; public float time; public float repeat; }
        static readonly List<Invocation> s_invokes = new List<Invocation>();

        internal static void Register(GameObject go) { s_gameObjects.Add(go); }
        internal static void Unregister(GameObject go) { s_gameObjects.Remove(go); }
        internal static void Register(Component c) { if (c is Behaviour b) s_behaviours.Add(b); }
        internal static IEnumerable<GameObject> AllGameObjects() { return s_gameObjects.Where(g => !g.m_destroyed).ToArray(); }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (GameObject go in AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_destroyed && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return c;
            }
        }

        // Awake (once) then OnEnable, as Unity does when a component becomes active.
        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.m_destroyed) return;
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Messages.Send(b, "Awake", null);
                if (b.m_destroyed || !b.gameObject.activeInHierarchy) return;
            }
            if (b.enabled) Enable(b);
        }
        internal static void Enable(Behaviour b)
        {
            if (b.m_isEnabledCalled) return;
            b.m_isEnabledCalled = true;
            Messages.Send(b, "OnEnable", null);
        }
        internal static void Disable(Behaviour b)
        {
            if (!b.m_isEnabledCalled) return;
            b.m_isEnabledCalled = false;
            Messages.Send(b, "OnDisable", null);
        }
        internal static void Deactivate(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (b is MonoBehaviour mb) mb.StopAllCoroutines();
            Disable(b);
        }
        internal static void Destroyed(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_awoken) Messages.Send(b, "OnDestroy", null);
                s_behaviours.Remove(b);
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
            }
            c.m_destroyed = true;
        }

        internal static void RefreshActive(GameObject go)
        {
            Transform p = go.transform.parent;
            bool parentActive = p == null || p.gameObject.m_activeInHierarchy;
            Refresh(go, parentActive);
        }
        // Unity marks the whole hierarchy first, then wakes (or disables) each object's components, parents first.
        static void Refresh(GameObject go, bool parentActive)
        {
            var changed = new List<GameObject>();
            Mark(go, parentActive, changed);
            foreach (GameObject g in changed)
            {
                if (g.m_activeInHierarchy) { foreach (Component c in g.m_components.ToArray()) if (g.m_activeInHierarchy) Activate(c); }
                else foreach (Component c in g.m_components.ToArray()) Deactivate(c);
            }
        }
        static void Mark(GameObject go, bool parentActive, List<GameObject> changed)
        {
            bool now = parentActive && go.activeSelf;
            if (now != go.m_activeInHierarchy) changed.Add(go);
            go.m_activeInHierarchy = now;
            foreach (Transform child in go.transform.m_children.ToArray()) Mark(child.gameObject, now, changed);
        }

        internal static void QueueDestroy(Object o) { s_destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) { s_destroyLater.Add((o, Time.time + t)); }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) { s_invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour mb, string method) { return s_invokes.Any(i => i.target == (object)mb && (method == null || i.method == method)); }

        static bool Runs(Behaviour b) { return !b.m_destroyed && b.enabled && b.m_awoken && b.gameObject.activeInHierarchy; }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                Behaviour[] pending = s_behaviours.Where(b => !b.m_started && Runs(b)).ToArray();
                if (pending.Length == 0) return;
                foreach (Behaviour b in pending)
                {
                    if (b.m_started || !Runs(b)) continue;
                    b.m_started = true;
                    Messages.Send(b, "Start", null);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (b.m_started && Runs(b)) Messages.Send(b, message, null);
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
                if (!b.m_destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, message, arg);
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            SceneManagement.SceneManager.ProcessPending();
            RunStarts();
            // FixedUpdate, the coroutines waiting for the fixed step, and Physics.Step run exactly
            // once per Frame, whatever dt is, and fixedDeltaTime is never read. Unity instead runs
            // the fixed step zero or more times per frame so that it keeps pace with
            // Time.fixedDeltaTime. For example, a frame of 0.05 s at a step of 0.02 s gets two or
            // three FixedUpdate calls in Unity but one here.
            Broadcast("FixedUpdate");
            ResumeCoroutines(c => c.m_waitFixed);
            Physics.Step();
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            ResumeCoroutines(c => !c.m_waitFixed && !c.m_waitEndOfFrame);
            foreach (AsyncOperation op in s_operations.ToArray()) op.Tick();
            Broadcast("LateUpdate");
            GUILayout.BeginFrame();
            // OnGUI is sent once per frame here, with no Event.current. Unity calls OnGUI several
            // times per frame, at least once for the Layout event and once for Repaint, plus once
            // per input event.
            Broadcast("OnGUI");
            GUILayout.EndFrame();
            ResumeCoroutines(c => c.m_waitEndOfFrame);
            foreach (Action a in s_endOfFrame.ToArray()) { s_endOfFrame.Remove(a); a(); }
            Input.EndFrame();
            FlushDestroy();
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(inv) || Time.time < inv.time) continue;
                if (!Object.IsAlive(inv.target)) { s_invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.time += inv.repeat; else s_invokes.Remove(inv);
                if (inv.target.gameObject.activeInHierarchy) Messages.Invoke(inv.target, inv.method, null);
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
                if (!c.m_done && c.m_startFrame != Time.frameCount && which(c)) c.Resume();
        }

        internal static void FlushDestroy()
        {
            foreach (var later in s_destroyLater.ToArray())
                if (Time.time >= later.time) { s_destroyLater.Remove(later); Object.Destroy(later.obj); }
            while (s_destroyQueue.Count > 0)
            {
                Object[] queue = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in queue) if (Object.IsAlive(o)) o.DestroyNow();
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            s_gameObjects.Clear(); s_behaviours.Clear(); s_destroyQueue.Clear(); s_destroyLater.Clear();
            s_coroutines.Clear(); s_operations.Clear(); s_invokes.Clear(); s_endOfFrame.Clear();
        }
    }
}
