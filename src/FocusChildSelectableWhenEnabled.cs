using UnityEngine;

// Gives a child button the focus (for keys and game pads) when enabled, the one focused last time
// unless the history was cleared.
public class FocusChildSelectableWhenEnabled : MonoBehaviour
{
	Transform lastFocused;

	public void ClearHistoryBeforeNextEnable()
	{
		lastFocused = null;
	}

	void OnEnable()
	{
		if (lastFocused == null && transform.childCount > 0)
		{
			lastFocused = transform.GetChild(0);
		}
	}
}
