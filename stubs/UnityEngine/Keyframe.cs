// Stand-in for Unity's UnityEngine.Keyframe: a time and a value on an AnimationCurve.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}
}
