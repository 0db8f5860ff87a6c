// Stand-in for Unity's UnityEngine.RenderTextureFormat (the formats the game names, with Unity's values).
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7,
		R8 = 16
	}
}
