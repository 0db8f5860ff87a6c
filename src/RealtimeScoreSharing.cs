// Keeps the latest run's result as it is shared live with the other players' screens: the score,
// the best score and the world it was made in. Game updates it each time the player falls.
public static class RealtimeScoreSharing
{
	public static int SharedScore { get; private set; }
	public static int SharedBestScore { get; private set; }
	public static WorldType SharedWorld { get; private set; }

	public static void UpdateShareData()
	{
		SharedScore = Score.effectiveScore;
		SharedBestScore = Inventory.Instance.BestScore.Value;
		SharedWorld = World.Instance.worldType;
	}
}
