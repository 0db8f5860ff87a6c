// Stand-in for Unity's UnityEngine.TextureWrapMode.
namespace UnityEngine
{
	public enum TextureWrapMode
	{
		Repeat,
		Clamp,
		Mirror,
		MirrorOnce
	}
}
