using UnityEngine.Audio;

// The mixer group a sound plays through: UI sounds and in-world foley both go to the SFX group.
public static class AudioMixerType
{
	public static AudioMixerGroup Foley
	{
		get { return SfxGroup; }
	}

	public static AudioMixerGroup UI
	{
		get { return SfxGroup; }
	}

	private static AudioMixerGroup SfxGroup
	{
		get
		{
			var refs = GlobalReferences.Instance;
			return refs != null ? refs.sfxMixerGroup : null;
		}
	}
}
