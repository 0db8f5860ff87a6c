using UnityEngine;

// Names a UI element so MainButtons can wire its handlers by name ("<uiName>ButtonPressed", ...).
public class NamedUIElement : MonoBehaviour
{
	public string uiName;
	public Vector3 positionalOffsetWhenDissaperaing;
}
