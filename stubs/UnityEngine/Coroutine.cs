// Stands in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>Resumes the coroutine at the end of the frame, after OnAnimatorMove.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Resumes the coroutine once the scaled time has passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    /// <summary>A running routine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_running = new List<Coroutine>();

        internal readonly MonoBehaviour m_owner;
        private readonly IEnumerator m_routine;
        internal bool m_done;
        private object m_wait;
        private int m_yieldFrame;
        private float m_resumeTime;

        private Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            owner.m_coroutines.Add(c);
            s_running.Add(c);
            c.Advance();
            return c;
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_coroutines.Remove(this);
        }

        private void Advance()
        {
            bool more;
            try { more = m_routine.MoveNext(); }
            catch (Exception e) { EngineLoop.LogException(e); more = false; }
            if (m_done) return;
            if (!more) { Stop(); return; }
            m_wait = m_routine.Current;
            m_yieldFrame = Time.frameCount;
            WaitForSeconds seconds = m_wait as WaitForSeconds;
            if (seconds != null) m_resumeTime = Time.time + seconds.m_seconds;
        }

        /// <summary>Frame step 4: resumes routines waiting on null (from an earlier frame), an ended coroutine or elapsed seconds.</summary>
        internal static void ResumeFrame()
        {
            foreach (Coroutine c in s_running.ToArray())
            {
                if (c.m_done || c.m_wait is WaitForEndOfFrame) continue;
                Coroutine inner = c.m_wait as Coroutine;
                bool ready = inner != null ? inner.m_done
                    : c.m_wait is WaitForSeconds ? Time.time >= c.m_resumeTime
                    : c.m_yieldFrame < Time.frameCount;
                if (ready) c.Advance();
            }
            // Routines waiting on one that ended in this pass resume in the same frame.
            for (bool progress = true; progress; )
            {
                progress = false;
                foreach (Coroutine c in s_running.ToArray())
                {
                    Coroutine inner = c.m_wait as Coroutine;
                    if (!c.m_done && inner != null && inner.m_done) { c.Advance(); progress = true; }
                }
            }
            s_running.RemoveAll(c => c.m_done);
        }

        /// <summary>Frame step 6: resumes routines waiting on WaitForEndOfFrame.</summary>
        internal static void ResumeEndOfFrame()
        {
            foreach (Coroutine c in s_running.ToArray())
                if (!c.m_done && c.m_wait is WaitForEndOfFrame) c.Advance();
            s_running.RemoveAll(c => c.m_done);
        }
    }
}
