// Stand-in for Unity's UnityEngine.Texture: no pixels on a GPU; keeps its size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}
}
