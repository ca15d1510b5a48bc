// Part of the engine stand-in: steps MonoBehaviour coroutines on the simulated frames
// (yield null = next frame, WaitForSeconds = simulated seconds, WaitForEndOfFrame = after the
// frame's updates, AsyncOperation = until done, nested IEnumerator = run as a sub-coroutine).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    internal sealed class CoroutineState
    {
        public MonoBehaviour owner;
        public IEnumerator root;
        public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        public bool done;
        // What it waits for.
        public int afterFrame;
        public float resumeAt;
        public bool endOfFrame;
        public int eofFrame;
        public AsyncOperation op;
        public CoroutineState waitFor;
    }

    internal static class Coroutines
    {
        internal static List<CoroutineState> all = new List<CoroutineState>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var s = new CoroutineState { owner = owner, root = routine };
            s.stack.Push(routine);
            all.Add(s);
            Step(s);
            return new Coroutine { state = s };
        }

        static void Step(CoroutineState s)
        {
            s.endOfFrame = false; s.op = null; s.waitFor = null; s.resumeAt = 0;
            while (!s.done)
            {
                if (s.owner == null || s.owner.go == null || !s.owner.go.ActiveInHierarchy) { Kill(s); return; }
                var top = s.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Kill(s);
                    return;
                }
                if (!moved)
                {
                    s.stack.Pop();
                    if (s.stack.Count == 0) { Kill(s); return; }
                    continue;
                }
                var cur = top.Current;
                s.afterFrame = World.frameCount;
                switch (cur)
                {
                    case null:
                        return;
                    case IEnumerator sub:
                        s.stack.Push(sub);
                        continue;
                    case WaitForSeconds w:
                        s.resumeAt = World.time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        s.endOfFrame = true;
                        s.eofFrame = World.inFrame && !World.inEndOfFrame ? World.frameCount : World.frameCount + 1;
                        return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        s.op = op;
                        return;
                    case Coroutine c:
                        if (c.state == null || c.state.done) continue;
                        s.waitFor = c.state;
                        return;
                    default:
                        return;
                }
            }
        }

        static void Kill(CoroutineState s)
        {
            s.done = true;
            s.stack.Clear();
        }

        static bool Due(CoroutineState s)
        {
            if (s.done || s.endOfFrame) return false;
            if (s.op != null) return s.op.isDone;
            if (s.waitFor != null) return s.waitFor.done;
            if (World.frameCount <= s.afterFrame) return false;
            return s.resumeAt <= World.time + 1e-4f;
        }

        /// <summary>Resumes every coroutine that is due (once per frame, after the updates).</summary>
        internal static void RunDue()
        {
            foreach (var s in all.ToArray())
                if (Due(s)) Step(s);
            all.RemoveAll(x => x.done);
        }

        internal static void RunEndOfFrame()
        {
            foreach (var s in all.ToArray())
                if (!s.done && s.endOfFrame && s.eofFrame <= World.frameCount) Step(s);
            all.RemoveAll(x => x.done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var s in all)
                if (s.owner == (object)owner && s.root == routine) Kill(s);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var s in all)
                if (ReferenceEquals(s.owner, owner)) Kill(s);
        }

        internal static void StopAll(GameObject go)
        {
            foreach (var s in all)
                if (ReferenceEquals(s.owner.go, go)) Kill(s);
        }
    }
}
