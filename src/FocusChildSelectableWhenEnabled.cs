using UnityEngine;

// Would give a child button the focus (for keys and game pads) when enabled, the one focused last
// time unless the history was cleared. The stand-in has no focus, so it keeps no history.
public class FocusChildSelectableWhenEnabled : MonoBehaviour
{
	public void ClearHistoryBeforeNextEnable()
	{
	}
}
