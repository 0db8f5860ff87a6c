// Stand-in for Unity's UnityEngine.Social: there is no game service, so showing the achievements only prints.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static void ShowAchievementsUI() { Console.WriteLine("Social: ShowAchievementsUI"); }
	}
}
