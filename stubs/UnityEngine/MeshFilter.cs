// Stand-in for Unity's UnityEngine.MeshFilter: keeps the mesh set on it (mesh and sharedMesh are the same here).
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
