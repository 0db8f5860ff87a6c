// Stand-in for Unity's UnityEngine.AnimationState: one clip's playback state on an Animation; values are only kept.
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float weight;
		public float speed = 1f;
		public float time;
		public float length = 1f; // the clip length is not known here: one second unless set
		public AnimationClip clip = new AnimationClip();
	}
}
