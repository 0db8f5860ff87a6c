// Would share the latest run's result live with the other players' screens; Game calls it each time
// the player falls. There is no such service on this build, so nothing is shared.
public static class RealtimeScoreSharing
{
	public static void UpdateShareData()
	{
	}
}
