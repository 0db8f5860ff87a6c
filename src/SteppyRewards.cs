// Start-up hook for the reward services; rewards arrive through Yodo1KTPlaySDKManager, so there is
// nothing to prepare here.
public static class SteppyRewards
{
	public static void Initialise()
	{
	}
}
