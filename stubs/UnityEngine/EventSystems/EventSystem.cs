// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: there is no UI raycasting, so the pointer is never over a UI object.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable()
		{
			current = this;
		}

		public bool IsPointerOverGameObject() => false;
		public bool IsPointerOverGameObject(int pointerId) => false;
	}
}
