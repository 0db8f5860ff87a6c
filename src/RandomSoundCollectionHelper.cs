using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

// Picks which clip of a RandomSoundCollection plays next: a preloaded pick is used once, then a new
// one is drawn. No audio plays here.
public static class RandomSoundCollectionHelper
{
	static readonly Dictionary<RandomSoundCollection, AudioClip> nextClips = new Dictionary<RandomSoundCollection, AudioClip>();

	public static void PreloadNextClip(RandomSoundCollection collection)
	{
		if (collection != null && collection.clips != null && collection.clips.Length > 0 && !nextClips.ContainsKey(collection))
		{
			nextClips[collection] = collection.clips[Random.Range(0, collection.clips.Length)];
		}
	}

	public static void PlayNextSound(RandomSoundCollection collection, AudioMixerGroup mixerGroup)
	{
		PreloadNextClip(collection);

		if (collection != null)
		{
			nextClips.Remove(collection);
		}
	}
}
