// Stand-in for Unity's coroutines: YieldInstruction, WaitForSeconds and the Coroutine handle, stepped once a frame after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour m_Owner;
        internal string m_Method;
        internal bool m_Done;
        readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
        Coroutine m_WaitFor;
        float m_ResumeAt;
        int m_Frame;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method) {
            if (owner.m_Destroyed || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy) {
                Host.Print("error: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Method = method };
            c.m_Stack.Add(routine);
            Lifecycle.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (var c in Lifecycle.s_Coroutines) if (c.m_Owner == (object)owner && match(c)) c.m_Done = true;
        }

        internal static void StepAll() {
            for (bool again = true; again;) {
                again = false;
                foreach (var c in Lifecycle.s_Coroutines.ToArray()) {
                    if (c.m_Done || c.m_Frame == Lifecycle.s_Frame) continue;
                    if (c.m_WaitFor != null ? !c.m_WaitFor.m_Done : Time.time < c.m_ResumeAt - 1e-5f) continue;
                    c.Step();
                    again = true;
                }
            }
            Lifecycle.s_Coroutines.RemoveAll(c => c.m_Done);
        }

        void Step() {
            m_Frame = Lifecycle.s_Frame;
            m_WaitFor = null;
            while (!m_Done) {
                var top = m_Stack[m_Stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); } catch (Exception e) { Lifecycle.Error(e); m_Done = true; return; }
                if (m_Done) return;
                if (!more) {
                    m_Stack.RemoveAt(m_Stack.Count - 1);
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                // Any other yielded value, such as WaitForEndOfFrame or WaitForFixedUpdate,
                // resumes next frame here, while Unity gives those instructions their own points
                // in the frame.
                object y = top.Current;
                if (y is IEnumerator nested) m_Stack.Add(nested);
                else if (y is Coroutine c) { if (!c.m_Done) { m_WaitFor = c; return; } }
                else if (y is WaitForSeconds w) { m_ResumeAt = Time.time + w.m_Seconds; return; }
                else { m_ResumeAt = 0; return; }
            }
        }
    }
}
