using UnityEngine;

// Marks the panel that holds a canvas's content inside its safe area (the whole screen here).
public class SetCanvasBounds : MonoBehaviour
{
	public RectTransform panel;
}
