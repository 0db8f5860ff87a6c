// Stand-in for Unity's UnityEngine.Graphics: nothing is drawn; SetRenderTarget only records the active target.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
		public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
	}
}
