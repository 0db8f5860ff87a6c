// What happened in the current game; cleared at the start of each one.
public class PerGameStats
{
	public int coinsCollected;
	public bool missionCompleted;
	public bool purchaseSuccessful;

	public void Reset()
	{
		coinsCollected = 0;
		missionCompleted = false;
		purchaseSuccessful = false;
	}
}
