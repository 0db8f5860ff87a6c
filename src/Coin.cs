using UnityEngine;

// A collected coin flying to the coin counter (Game animates and draws it).
public class Coin
{
	public enum Destination
	{
		CoinCounter_MainMenu,
		CoinCounter_PostLaunch,
	}

	public Destination destination;
	public Vector3 position;
	public Quaternion rotation = Quaternion.identity;
	public Vector3 velocity;
	public Vector3 angularVelocity;
	public float spin;
	public float collectedAtTime;
	public bool hasBeenCollected;
	public int sparklesSpawned;
}
