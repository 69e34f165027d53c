// Stand-in for the Unity engine, written for this build: coroutine yield types and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_ResumeTime;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool m_IsDone;
        public bool isDone { get { return m_IsDone; } }
        /// <summary>
        /// Here progress stays fixed at 0.9 until the operation is done. Unity's progress rises
        /// gradually from 0.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0.9f; } }
    }
}
