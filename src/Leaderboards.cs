using System.Collections.Generic;
using UnityEngine;

// The game's leaderboards. There is no sign-in service on this build, so the player is never
// authenticated; scores are kept here, the best one per board.
public static class Leaderboards
{
	public const string Scores = "leaderboard.scores";
	public const string DistanceReached = "leaderboard.distancereached";

	static readonly Dictionary<string, int> bestScores = new Dictionary<string, int>();

	public static bool IsAuthenticated
	{
		get { return false; }
	}

	public static void Initialize()
	{
		bestScores.Clear();
	}

	public static void AttemptLogin()
	{
		Debug.Log("Leaderboards: no sign-in service, not authenticated");
	}

	// The game offers the sign-in once; it is recorded as tried.
	public static void PermitLoginView()
	{
		Inventory.Instance.HasTriedSignIn.Bool = true;
		AttemptLogin();
	}

	public static void ShowUI()
	{
		if (!IsAuthenticated)
		{
			AttemptLogin();
		}
	}

	public static void SubmitScore(string board, int score)
	{
		int best;
		if (!bestScores.TryGetValue(board, out best) || score > best)
		{
			bestScores[board] = score;
		}
	}

	public static void Update()
	{
	}
}
