// Stand-in for the engine's coroutine scheduler and yield instructions, and for MonoBehaviour.Invoke,
// IsInvoking and CancelInvoke.
// A coroutine runs to its first yield at once, then resumes after Update each frame once its wait is over:
// null (next frame), WaitForSeconds (scaled time), WaitForEndOfFrame (after LateUpdate), a nested IEnumerator
// or Coroutine, an AsyncOperation. It stops when its object is deactivated or destroyed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static void Clear() { s_Running.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            s_Running.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator)
                {
                    co.stack.Push((IEnumerator)cur);
                    continue;
                }
                co.waitingOn = cur;
                co.yieldFrame = Time.frameCount;
                WaitForSeconds wfs = cur as WaitForSeconds;
                if (wfs != null) co.resumeAt = Time.time + wfs.m_Seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            s_Running.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt - 1e-5f;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            return Time.frameCount > co.yieldFrame;
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.done) continue;
                // A coroutine whose object went inactive is only dropped here, at the next pass,
                // unlike Unity, which stops it as soon as the object is deactivated; so
                // deactivating and reactivating the object between two passes leaves it running in
                // this stub.
                if (!EngineLoop.IsLive(co.owner))
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, endOfFrame)) Resume(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.owner != owner) continue;
                if ((routine != null && co.root == routine) || (coroutine != null && co == coroutine)
                    || (methodName != null && co.methodName == methodName))
                    Finish(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.owner, owner)) Finish(co);
        }
    }

    internal static class Invoker
    {
        class Call
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        static readonly List<Call> s_Calls = new List<Call>();

        internal static void Clear() { s_Calls.Clear(); }

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_Calls.Add(new Call { owner = owner, method = method, at = Time.time + time });
        }

        /// <summary>Drops the owner's pending calls (when it is destroyed).</summary>
        internal static void Cancel(MonoBehaviour owner)
        {
            s_Calls.RemoveAll(c => ReferenceEquals(c.owner, owner));
        }

        internal static bool Pending(MonoBehaviour owner, string method)
        {
            return s_Calls.Exists(c => ReferenceEquals(c.owner, owner) && c.method == method);
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_Calls.RemoveAll(c => ReferenceEquals(c.owner, owner) && c.method == method);
        }

        internal static void Run()
        {
            foreach (Call c in s_Calls.ToArray())
            {
                if (!s_Calls.Contains(c) || Time.time < c.at - 1e-5f) continue;
                if (c.owner == null)
                {
                    s_Calls.Remove(c);
                    continue;
                }
                s_Calls.Remove(c);
                if (EngineLoop.IsLive(c.owner)) Messages.Invoke(c.owner, c.method, null);
            }
        }
    }
}
