// Stand-in for Unity's UnityEngine.Coroutine: a running coroutine (Engine steps it); yielding one waits for it to finish.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal object m_Wait;
		internal int m_WaitFrame;
		internal double m_WaitUntil;

		internal Coroutine()
		{
		}
	}
}
