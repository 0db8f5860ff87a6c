using UnityEngine;

// A checkpoint marker along the road; it remembers whether the player has reached it this run.
public class Checkpoint : MonoBehaviour
{
	public bool hasBeenReached;

	public void ResetCheckpoint()
	{
		hasBeenReached = false;
	}
}
