// Stand-in for Unity's coroutines and Invoke (Unity engine): yield instructions resumed on the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object waiting;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine child;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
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

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
}

namespace UnityEngine.StandIn
{
    internal static class Scheduler
    {
        sealed class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();

        internal static void Reset() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            if (!more) { Finish(c); return; }
            object y = c.routine.Current;
            c.waiting = y;
            c.yieldFrame = Time.frameCount;
            c.child = null;
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null) c.resumeAt = Time.time + w.seconds;
            else if (y is IEnumerator && !(y is CustomYieldInstruction))
            {
                c.child = Start(c.owner, (IEnumerator)y);
                if (c.child == null || c.child.done) { c.child = null; c.waiting = null; }
            }
        }

        static void Finish(Coroutine c) { c.done = true; running.Remove(c); }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object y = c.waiting;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || c.yieldFrame == Time.frameCount) return false;
            // WaitForFixedUpdate resumes with the plain yields after Update, not right after
            // FixedUpdate as in Unity.
            if (y == null || y is WaitForFixedUpdate) return true;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt;
            if (c.child != null) return c.child.done;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is CustomYieldInstruction) return !((CustomYieldInstruction)y).keepWaiting;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            return true;
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (!c.owner.Alive || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            if (endOfFrame) return;
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.owner.Alive) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate >= 0f) i.at += Math.Max(i.rate, Engine.FrameTime); else invokes.Remove(i);
                if (i.owner.go.activeInHierarchy) Engine.Invoke(i.owner, i.method, null);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine c) { if (c != null && c.owner == owner) StopTree(c); }
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in running.Where(x => x.owner == owner && x.routine == routine).ToList()) StopTree(c);
        }
        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in running.Where(x => x.owner == owner && x.methodName == methodName).ToList()) StopTree(c);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.Where(x => x.owner == owner).ToList()) Finish(c);
        }
        static void StopTree(Coroutine c)
        {
            if (c.child != null) StopTree(c.child);
            Finish(c);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }
    }
}
