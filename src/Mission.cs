using System;

// The current mission: counts what the player does toward it; a fall starts the count again.
public class Mission
{
	public static readonly Mission Instance = new Mission();

	int[] progress = new int[Enum.GetValues(typeof(MissionInfo.ActionType)).Length];

	public void OnAction(MissionInfo.ActionType type, int amount)
	{
		progress[(int)type] += amount;
	}

	public void OnFall()
	{
		Array.Clear(progress, 0, progress.Length);
	}
}
