// Stand-in for Unity's UnityEngine.Events.UnityAction: a callback without arguments.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
