using UnityEngine;

// Names a UI element so MainButtons can wire its handlers by name ("<uiName>ButtonPressed", ...).
// It puts itself on MainButtons' list when it wakes, before MainButtons.Start reads the list.
public class NamedUIElement : MonoBehaviour
{
	public string uiName;
	public Vector3 positionalOffsetWhenDissaperaing;

	void Awake()
	{
		MainButtons.Instance.namedUIElements.AddUnique(this);
	}
}
