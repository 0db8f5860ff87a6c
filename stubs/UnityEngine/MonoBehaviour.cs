// Stand-in for Unity's UnityEngine.MonoBehaviour: the base of scripts; its messages are sent by Engine, coroutines run there.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_OnEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.m_Done = true;
		}
	}
}
