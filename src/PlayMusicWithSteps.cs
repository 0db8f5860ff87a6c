using UnityEngine;

// Plays the music in time with the player's steps. No audio plays here.
public class PlayMusicWithSteps : MonoBehaviour
{
	public void UpdateMusic()
	{
	}
}
