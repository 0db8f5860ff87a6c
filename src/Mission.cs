using System;

// The current mission: counts what the player does toward it; a fall starts the count again. A
// mission accepted at the mission stand asks for a score in one run; reaching it pays the reward.
public class Mission
{
	public static Mission Instance { get; private set; } = new Mission();

	int[] progress = new int[Enum.GetValues(typeof(MissionInfo.ActionType)).Length];
	int targetScore;
	int reward;

	public float completedAtUnscaledTime { get; private set; } = float.MinValue;

	public bool IsActive
	{
		get { return targetScore > 0; }
	}

	public void Accept(int score, int coins)
	{
		targetScore = score;
		reward = coins;
		OnFall();
	}

	public void OnAction(MissionInfo.ActionType type, int amount)
	{
		progress[(int)type] += amount;

		if (IsActive && progress[(int)MissionInfo.ActionType.Score] >= targetScore)
		{
			targetScore = 0;
			completedAtUnscaledTime = Game.unscaledTime;
			Game.Instance.thisGame.missionCompleted = true;
			Game.Instance.AddCollectedCoinsMixed(reward, BiPed.InstancePos, UnityEngine.Quaternion.identity, Coin.Destination.CoinCounter_MainMenu, 10);
		}
	}

	public void OnFall()
	{
		Array.Clear(progress, 0, progress.Length);
	}
}
