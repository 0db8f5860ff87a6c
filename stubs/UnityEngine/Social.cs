// Stand-in for Unity's UnityEngine.Social: there is no game service here, so signing in fails, scores are not
// reported and showing the service's screens only prints.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		sealed class NoServiceUser : ILocalUser
		{
			public bool authenticated => false;

			public void Authenticate(Action<bool> callback)
			{
				Console.WriteLine("Social: no game service, sign-in failed");
				callback?.Invoke(false);
			}
		}

		public static ILocalUser localUser { get; } = new NoServiceUser();

		public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }

		public static void ShowLeaderboardUI() { Console.WriteLine("Social: ShowLeaderboardUI"); }

		public static void ShowAchievementsUI() { Console.WriteLine("Social: ShowAchievementsUI"); }
	}
}
