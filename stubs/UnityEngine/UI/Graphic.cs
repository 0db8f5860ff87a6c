// Stand-in for Unity's UnityEngine.UI.Graphic: draws nothing; keeps its colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
