// Plain stand-in for Unity's coroutines and yield instructions (engine not on any registry).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal string m_methodName;
        internal bool m_done, m_waitFixed, m_waitEndOfFrame;
        internal int m_startFrame;
        Func<bool> m_ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_root = routine;
            m_stack.Push(routine);
            PlayerLoop.s_coroutines.Add(this);
        }

        internal void Resume()
        {
            if (m_ready != null && !m_ready()) return;
            Step();
        }

        internal void Step()
        {
            m_ready = null; m_waitFixed = false; m_waitEndOfFrame = false;
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!moved) { m_stack.Pop(); continue; }
                object y = top.Current;
                m_startFrame = Time.frameCount;
                switch (y)
                {
                    case WaitForSeconds w:
                        float until = Time.time + w.m_seconds;
                        m_ready = () => Time.time >= until;
                        return;
                    case WaitForEndOfFrame _:
                        m_waitEndOfFrame = true; m_startFrame = -1;
                        return;
                    case WaitForFixedUpdate _:
                        m_waitFixed = true;
                        return;
                    case Coroutine other:
                        m_ready = () => other.m_done;
                        return;
                    case AsyncOperation op:
                        m_ready = () => op.isDone;
                        return;
                    case IEnumerator nested:
                        m_stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
            Stop();
        }

        internal void Stop()
        {
            m_done = true;
            PlayerLoop.s_coroutines.Remove(this);
            m_owner.m_coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected set; }
        public float progress { get; protected set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// This is a plain event, so a handler added after Complete has already run is never
        /// called. Unity calls a handler added to an already finished operation straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal virtual void Tick() { }
        protected void Complete()
        {
            progress = 1f;
            isDone = true;
            PlayerLoop.s_operations.Remove(this);
            completed?.Invoke(this);
        }
    }
}
