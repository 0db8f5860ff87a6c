// Stand-in for Unity's UnityEngine.Social: a game service that signs the local user in and prints what it is given
// (each score reported with its board, each of its screens the game asks to show).
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("Social: ReportScore " + board + " " + score);
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI() { Console.WriteLine("Social: ShowLeaderboardUI"); }

		public static void ShowAchievementsUI() { Console.WriteLine("Social: ShowAchievementsUI"); }
	}
}
