// Stand-in for Unity's UnityEngine.Animator: the game only holds references to it.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
	}
}
