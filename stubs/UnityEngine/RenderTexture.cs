// Stand-in for Unity's UnityEngine.RenderTexture: a render target that is never drawn to; keeps its size, format and settings.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public bool Create() => true;

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}
}
