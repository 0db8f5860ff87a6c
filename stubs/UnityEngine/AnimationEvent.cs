// Stand-in for Unity's UnityEngine.AnimationEvent: a function called by name on the animated object's scripts when its clip reaches time.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}
}
