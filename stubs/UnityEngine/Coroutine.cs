// Stand-in for the Unity engine: coroutines, yield instructions, AsyncOperation and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame, eof, fix;
        internal float until;
        internal bool done;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) until = -1f;
                return wait;
            }
        }
        public override void Reset() => until = -1f;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<AsyncOperation, bool> step;
        bool done, fired;
        Action<AsyncOperation> handlers;
        public bool isDone => done;
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (fired) value(this); else handlers += value; }
            remove { handlers -= value; }
        }
        internal void Finish()
        {
            done = true; fired = true;
            var h = handlers; handlers = null;
            h?.Invoke(this);
        }
        internal static T Queue<T>(T op, Func<AsyncOperation, bool> step) where T : AsyncOperation
        {
            op.step = step;
            EngineHost.ops.Add(op);
            return op;
        }
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour target;
        internal string method;
        internal float at;
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal const int Update = 0, EndOfFrame = 1, Fixed = 2;
        internal static int eofCount, fixedCount;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in running.ToArray())
                if (!c.done && ReferenceEquals(c.owner, owner) && match(c)) End(c);
        }

        static void End(Coroutine c) { c.done = true; c.stack.Clear(); running.Remove(c); }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e, c.owner); End(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { End(c); return; }
                    continue;
                }
                var y = top.Current;
                c.wait = y; c.frame = Time.frameCount; c.eof = eofCount; c.fix = fixedCount;
                switch (y)
                {
                    case CustomYieldInstruction cy: if (!cy.keepWaiting) continue; return;
                    case Coroutine co: if (co.done) continue; return;
                    case AsyncOperation op: if (op.isDone) continue; return;
                    case IEnumerator e: c.stack.Push(e); continue;
                    case WaitForSeconds w: c.until = Time.time + w.seconds; return;
                    default: return;
                }
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            switch (c.wait)
            {
                case WaitForEndOfFrame _: return phase == EndOfFrame && eofCount > c.eof;
                case WaitForFixedUpdate _: return phase == Fixed && fixedCount > c.fix;
                default:
                    if (phase != Update) return false;
                    switch (c.wait)
                    {
                        case Coroutine co: return co.done;
                        case AsyncOperation op: return op.isDone;
                        case CustomYieldInstruction cy: return Time.frameCount > c.frame && !cy.keepWaiting;
                        case WaitForSeconds _: return Time.frameCount > c.frame && Time.time >= c.until;
                        default: return Time.frameCount > c.frame;
                    }
            }
        }

        internal static void Tick(int phase)
        {
            if (phase == EndOfFrame) eofCount++;
            if (phase == Fixed) fixedCount++;
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.Live) { End(c); continue; }
                if (Ready(c, phase)) Advance(c);
            }
        }

        internal static void TickInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time < i.at) continue;
                invokes.Remove(i);
                if (i.target.destroyed) continue;
                var m = Lifecycle.FindMethod(i.target.GetType(), i.method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.target.GetType().Name}.{i.method} couldn't be called.");
                else Lifecycle.Call(i.target, m);
            }
        }
    }
}
