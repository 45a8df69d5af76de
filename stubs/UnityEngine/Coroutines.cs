// Stand-in for Unity's coroutine scheduling and its yield instructions (Unity is not available here).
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
        internal Scheduler.Routine m_Routine;
        internal Coroutine() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
    }

    internal static class Scheduler
    {
        internal const int PhaseStart = 0, PhaseUpdate = 1, PhaseCoroutines = 2, PhaseLateUpdate = 3, PhaseEndOfFrame = 4, PhaseIdle = 5;
        internal static int Phase = PhaseIdle;

        internal enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Condition }

        internal sealed class Routine
        {
            public MonoBehaviour Owner;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public readonly Coroutine Handle = new Coroutine();
            public bool Done;
            public Wait Kind;
            public float Until;
            public Func<bool> Condition;
            public Routine WaitingOn;
            public int Frame, YieldPhase;
            public readonly List<Routine> Waiters = new List<Routine>();
        }

        static readonly List<Routine> s_Routines = new List<Routine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            if (owner.m_GameObject != null && !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { Owner = owner };
            r.Handle.m_Routine = r;
            r.Stack.Push(e);
            s_Routines.Add(r);
            Step(r);
            return r.Handle;
        }

        /// <summary>Runs the routine until its next yield and records what it waits for.</summary>
        static void Step(Routine r)
        {
            while (!r.Done)
            {
                if (Object.IsNull(r.Owner)) { Finish(r); return; }
                IEnumerator top = r.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (r.Done) return;
                if (!moved)
                {
                    r.Stack.Pop();
                    if (r.Stack.Count == 0) { Finish(r); return; }
                    continue;
                }
                object cur = top.Current;
                r.Frame = Time.frameCount; r.YieldPhase = Phase; r.Condition = null; r.WaitingOn = null;
                switch (cur)
                {
                    case IEnumerator nested: r.Stack.Push(nested); continue;
                    case WaitForSeconds w: r.Kind = Wait.Seconds; r.Until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: r.Kind = Wait.EndOfFrame; return;
                    case Coroutine c:
                        if (c.m_Routine == null || c.m_Routine.Done) continue;
                        r.Kind = Wait.Routine; r.WaitingOn = c.m_Routine; c.m_Routine.Waiters.Add(r); return;
                    case AsyncOperation op: r.Kind = Wait.Condition; r.Condition = () => op.isDone; return;
                    case WWW www: r.Kind = Wait.Condition; r.Condition = () => www.isDone; return;
                    default: r.Kind = Wait.NextFrame; return;
                }
            }
        }

        static void Finish(Routine r)
        {
            if (r.Done) return;
            r.Done = true;
            s_Routines.Remove(r);
            if (r.WaitingOn != null) r.WaitingOn.Waiters.Remove(r);
            foreach (Routine w in r.Waiters.ToArray())
                if (!w.Done && w.WaitingOn == r) { w.WaitingOn = null; if (Runnable(w)) Step(w); }
            r.Waiters.Clear();
        }

        static bool Runnable(Routine r)
        {
            return !r.Done && !Object.IsNull(r.Owner) && (r.Owner.m_GameObject == null || r.Owner.m_GameObject.activeInHierarchy);
        }

        internal static void RunCoroutines()
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (!Runnable(r) || r.Frame >= Time.frameCount) continue;
                bool ready = r.Kind == Wait.NextFrame
                          || (r.Kind == Wait.Seconds && Time.time >= r.Until)
                          || (r.Kind == Wait.Condition && r.Condition());
                if (ready) Step(r);
            }
        }

        internal static void RunEndOfFrame()
        {
            foreach (Routine r in s_Routines.ToArray())
                if (Runnable(r) && r.Kind == Wait.EndOfFrame && (r.Frame < Time.frameCount || r.YieldPhase < PhaseEndOfFrame)) Step(r);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines.ToArray()) if (ReferenceEquals(r.Owner, owner)) Finish(r);
        }

        internal static void Clear() { s_Routines.Clear(); }
    }
}
