// Stand-in for Unity's UnityEngine.Sprite: an image asset, kept by reference only.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
