// Stand-in for Unity's UnityEngine.AudioClip: a sound asset with no samples; keeps its name and length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}
}
