// Stand-in for Unity's UnityEngine.ForceMode, with Unity's values.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}
}
