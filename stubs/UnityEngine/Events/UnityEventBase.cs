// Stand-in for Unity's UnityEngine.Events.UnityEventBase: holds the listeners added from code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> listeners = new List<Delegate>();
	}
}
