// Stand-in for Unity's coroutine scheduler and yield instructions (WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Here this derives from YieldInstruction and waitTime is a field. Unity's derives from
    /// CustomYieldInstruction, and its waitTime is a property.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            None,
            Frame,
            Seconds,
            Realtime,
            EndOfFrame,
            Child,
            Async
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int resumeFrame;
        internal double due;
        internal AsyncOperation op;
        internal Coroutine child;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    internal static class Coroutines
    {
        static List<Coroutine> queue = new List<Coroutine>();
        static List<Coroutine> endQueue = new List<Coroutine>();
        static List<InvokeEntry> invokes = new List<InvokeEntry>();

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public int frame;
            public float repeat;
            public bool cancelled;
        }

        internal static void Clear()
        {
            queue = new List<Coroutine>();
            endQueue = new List<Coroutine>();
            invokes = new List<InvokeEntry>();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            owner.coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                object cur;
                try
                {
                    if (!c.routine.MoveNext())
                    {
                        Finish(c);
                        return;
                    }
                    cur = c.routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.done)
                {
                    return;
                }
                c.resumeFrame = Time.frameCount + 1;
                switch (cur)
                {
                    case WaitForSeconds w:
                        c.wait = Coroutine.Wait.Seconds;
                        c.due = Time.timeD + w.seconds;
                        queue.Add(c);
                        return;
                    case WaitForSecondsRealtime r:
                        c.wait = Coroutine.Wait.Realtime;
                        c.due = Time.realtimeD + r.waitTime;
                        queue.Add(c);
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        c.resumeFrame = EngineLoop.inFrame && EngineLoop.phase < EngineLoop.PhaseEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                        endQueue.Add(c);
                        return;
                    case Coroutine other:
                        if (other.done)
                        {
                            continue;
                        }
                        c.wait = Coroutine.Wait.Child;
                        other.waiters.Add(c);
                        return;
                    case IEnumerator nested:
                        Coroutine sub = new Coroutine(c.owner, nested);
                        c.owner.coroutines.Add(sub);
                        c.wait = Coroutine.Wait.Child;
                        c.child = sub;
                        sub.waiters.Add(c);
                        Step(sub);
                        return;
                    case AsyncOperation a:
                        c.wait = Coroutine.Wait.Async;
                        c.op = a;
                        queue.Add(c);
                        return;
                    default:
                        c.wait = Coroutine.Wait.Frame;
                        queue.Add(c);
                        return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            foreach (Coroutine w in c.waiters.ToArray())
            {
                if (!w.done && w.wait == Coroutine.Wait.Child)
                {
                    w.child = null;
                    w.wait = Coroutine.Wait.None;
                    Step(w);
                }
            }
        }

        internal static void Stop(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            c.done = true;
            c.owner.coroutines.Remove(c);
            if (c.child != null)
            {
                Stop(c.child);
            }
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines.ToArray())
            {
                Stop(c);
            }
        }

        static bool Due(Coroutine c)
        {
            if (Time.frameCount < c.resumeFrame)
            {
                return false;
            }
            switch (c.wait)
            {
                case Coroutine.Wait.Seconds:
                    return Time.timeD >= c.due - 1e-6;
                case Coroutine.Wait.Realtime:
                    return Time.realtimeD >= c.due - 1e-6;
                case Coroutine.Wait.Async:
                    return c.op.isDone;
                default:
                    return true;
            }
        }

        internal static void RunDue()
        {
            List<Coroutine> current = queue;
            queue = new List<Coroutine>();
            Resume(current, Due, queue);
        }

        internal static void RunEndOfFrame()
        {
            List<Coroutine> current = endQueue;
            endQueue = new List<Coroutine>();
            Resume(current, c => Time.frameCount >= c.resumeFrame, endQueue);
        }

        // Steps, in the order they yielded, the coroutines of current that are due; the others wait on in waiting.
        static void Resume(List<Coroutine> current, Func<Coroutine, bool> isDue, List<Coroutine> waiting)
        {
            List<Coroutine> due = new List<Coroutine>();
            foreach (Coroutine c in current)
            {
                if (c.done)
                {
                    continue;
                }
                if (isDue(c))
                {
                    due.Add(c);
                }
                else
                {
                    waiting.Add(c);
                }
            }
            foreach (Coroutine c in due)
            {
                if (!c.done)
                {
                    c.wait = Coroutine.Wait.None;
                    Step(c);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.timeD + delay, frame = Time.frameCount, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (e.target == target && (method == null || e.method == method))
                {
                    e.cancelled = true;
                }
            }
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || e.frame >= Time.frameCount || Time.timeD < e.due - 1e-6)
                {
                    continue;
                }
                if (e.target == null)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                }
                else
                {
                    e.cancelled = true;
                }
                EngineLoop.CallMessage(e.target, e.method, null);
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
