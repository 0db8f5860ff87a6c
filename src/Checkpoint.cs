using UnityEngine;

// A checkpoint marker along the road; the game resets it for each run, and it keeps no state.
public class Checkpoint : MonoBehaviour
{
	public void ResetCheckpoint()
	{
	}
}
