// Stand-in for Unity's UnityEngine.AnimationCurve: keyframes evaluated linearly between keys and clamped at the ends.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve() : this(new Keyframe[0]) { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Sorted by time, like Unity keeps them.
		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set
			{
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length => m_Keys.Length;
		public Keyframe this[int index] => m_Keys[index];

		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			for (int i = 1; i < m_Keys.Length; i++)
			{
				Keyframe a = m_Keys[i - 1], b = m_Keys[i];
				if (time <= b.time) return b.time > a.time ? Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / (b.time - a.time)) : b.value;
			}
			return m_Keys[m_Keys.Length - 1].value;
		}
	}
}
