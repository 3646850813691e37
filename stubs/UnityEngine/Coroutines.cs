// Unity stand-in: coroutines (yield null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil/WaitWhile,
// CustomYieldInstruction, nested IEnumerator, Coroutine, AsyncOperation) and Invoke/InvokeRepeating, on the simulated frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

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
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck;
        internal bool done;
        public bool isDone => done || (doneCheck != null && doneCheck());
        /// <summary>
        /// Only 0 or 1, whereas Unity reports progress in between; allowSceneActivation is stored
        /// but nothing here reads it.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int stepFrame;
        internal bool done;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Reset() { foreach (var c in running) c.done = true; running.Clear(); }
        internal static int Count => running.Count;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!owner.go.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.stepFrame = Time.frameCount;
            co.wait = null;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested && !(cur is Coroutine)) { co.stack.Push(nested); if (co.stack.Count > 200) { Debug.LogError("Coroutine nesting too deep"); Finish(co); return; } continue; }
                if (cur is Coroutine c && (c.done || c == co)) continue;
                if (cur is AsyncOperation op && op.isDone) continue;
                co.wait = cur;
                if (cur is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
        }
        static void Finish(Coroutine co) { co.done = true; running.Remove(co); }

        enum Phase { Fixed, Update, EndOfFrame }
        static void Run(Phase phase)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { Finish(co); continue; }
                var w = co.wait;
                bool ready;
                switch (phase)
                {
                    case Phase.Fixed: ready = w is WaitForFixedUpdate && co.stepFrame < Time.frameCount; break;
                    case Phase.EndOfFrame: ready = w is WaitForEndOfFrame; break;
                    default:
                        if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) ready = false;
                        else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt && co.stepFrame < Time.frameCount;
                        else if (w is Coroutine c) ready = c.done;
                        else if (w is AsyncOperation op) ready = op.isDone;
                        else ready = co.stepFrame < Time.frameCount;
                        break;
                }
                if (ready) Step(co);
            }
        }
        internal static void RunFixed() => Run(Phase.Fixed);
        internal static void RunUpdate() => Run(Phase.Update);
        internal static void RunEndOfFrame() => Run(Phase.EndOfFrame);

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.root == routine) Finish(co);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine c)
        {
            if (c != null && c.owner == (object)owner) Finish(c);
        }
        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner && co.methodName == name) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in running.ToArray()) if (co.owner == (object)owner) Finish(co);
        }
    }

    internal static class Invoker
    {
        class Call { public MonoBehaviour owner; public string method; public float at, repeat; public bool cancelled; }
        static readonly List<Call> calls = new List<Call>();

        internal static void Reset() => calls.Clear();
        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            if (Engine.FindMethod(owner.GetType(), method, null) == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called."); return; }
            calls.Add(new Call { owner = owner, method = method, at = Time.time + Math.Max(0f, time), repeat = repeat });
        }
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var c in calls) if (c.owner == (object)owner && (method == null || c.method == method)) c.cancelled = true;
            calls.RemoveAll(c => c.cancelled);
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method) => calls.Exists(c => !c.cancelled && c.owner == (object)owner && (method == null || c.method == method));
        internal static void Run()
        {
            foreach (var c in calls.ToArray())
            {
                if (c.cancelled) continue;
                if (c.owner.destroyed) { c.cancelled = true; continue; }
                if (Time.time < c.at) continue;
                if (c.repeat > 0f) c.at += c.repeat; else c.cancelled = true;
                if (c.owner.go.activeInHierarchy || c.repeat <= 0f) Engine.CallMessage(c.owner, c.method);
            }
            calls.RemoveAll(c => c.cancelled);
        }
    }
}
