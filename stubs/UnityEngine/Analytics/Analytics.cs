// Stand-in for Unity's UnityEngine.Analytics.Analytics: each custom event is printed to standard output instead of sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName) { CustomEvent(customEventName, null); }

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string values = eventData == null || eventData.Count == 0 ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Console.WriteLine("Analytics: " + customEventName + values);
		}
	}
}
