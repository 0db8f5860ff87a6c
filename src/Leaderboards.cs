using UnityEngine;

// The game's leaderboards, over the platform's game service (Unity's Social API).
public static class Leaderboards
{
	public const string Scores = "leaderboard.scores";
	public const string DistanceReached = "leaderboard.distancereached";

	public static bool IsAuthenticated
	{
		get { return Social.localUser.authenticated; }
	}

	// At start-up a player who was offered the sign-in before is signed in again without asking.
	public static void Initialize()
	{
		if (Inventory.Instance.HasTriedSignIn.Bool)
		{
			AttemptLogin();
		}
	}

	public static void AttemptLogin()
	{
		Social.localUser.Authenticate(success => Debug.Log("Leaderboards: " + (success ? "signed in" : "not signed in")));
	}

	// The game offers the sign-in once; it is recorded as tried.
	public static void PermitLoginView()
	{
		Inventory.Instance.HasTriedSignIn.Bool = true;
		AttemptLogin();
	}

	public static void ShowUI()
	{
		if (IsAuthenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			AttemptLogin();
		}
	}

	public static void SubmitScore(string board, int score)
	{
		if (IsAuthenticated)
		{
			Social.ReportScore(score, board, null);
		}
	}

	public static void Update()
	{
	}
}
