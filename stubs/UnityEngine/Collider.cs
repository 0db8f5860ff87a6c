// Stand-in for Unity's UnityEngine.Collider: no physics; keeps its bounds and enabled flag.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public Bounds bounds { get; set; }
	}
}
