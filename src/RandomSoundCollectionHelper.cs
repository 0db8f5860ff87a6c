using UnityEngine.Audio;

// Would pick and play a random clip of a RandomSoundCollection. No audio plays here, so nothing is picked.
public static class RandomSoundCollectionHelper
{
	public static void PreloadNextClip(RandomSoundCollection collection)
	{
	}

	public static void PlayNextSound(RandomSoundCollection collection, AudioMixerGroup mixerGroup)
	{
	}
}
