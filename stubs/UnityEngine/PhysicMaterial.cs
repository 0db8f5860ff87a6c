// Stand-in for Unity's UnityEngine.PhysicMaterial: a physics material asset, kept by reference only.
namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}
}
