// Stand-in for Unity's UnityEngine.Mesh: no geometry; keeps its name and bounds.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}
}
