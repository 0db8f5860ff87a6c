public static class MissionInfo
{
	// What a player did that a mission can count.
	public enum ActionType
	{
		Score
	}
}
