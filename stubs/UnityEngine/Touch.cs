// Stand-in for Unity's UnityEngine.Touch: never produced (Input has no touches).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }

		public TouchPhase phase { get; set; }
	}
}
