// Stand-in for Unity's UnityEngine.AnimationClip: animates nothing; keeps the clip's events (AddEvent, events).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public AnimationEvent[] events => m_Events.ToArray();

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
		}
	}
}
