// Stand-in for Unity's UnityEngine.Audio.AudioMixerGroup: a mixer group asset, kept by reference only.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
