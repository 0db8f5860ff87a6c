// Stand-in for Unity's UnityEngine.TextureFormat (the formats the game names, with Unity's values).
namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
