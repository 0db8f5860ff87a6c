// Shares the latest score with a live sharing service. There is none here.
public static class RealtimeScoreSharing
{
	public static void UpdateShareData()
	{
	}
}
