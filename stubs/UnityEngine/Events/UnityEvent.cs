// Stand-in for Unity's UnityEngine.Events.UnityEvent: Invoke calls the listeners in the order they were added.
namespace UnityEngine.Events
{
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}
