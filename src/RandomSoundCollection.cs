using UnityEngine;

// A set of clips of which one, picked at random, plays each time.
public class RandomSoundCollection : ScriptableObject
{
	public AudioClip[] clips;
}
