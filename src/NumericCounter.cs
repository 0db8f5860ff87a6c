using UnityEngine;

// A number that counts toward customDesiredValue and shows it on the FontRenderer beside it.
public class NumericCounter : MonoBehaviour
{
	public float customDesiredValue;

	float currentValue;

	// Jumps straight to the desired value.
	public void Reset()
	{
		currentValue = customDesiredValue;
		Show();
	}

	void Update()
	{
		currentValue = Mathf.MoveTowards(currentValue, customDesiredValue, Time.unscaledDeltaTime * 10);
		Show();
	}

	void Show()
	{
		var text = GetComponent<FontRenderer>();
		if (text != null)
		{
			text.numberToInsert = Mathf.RoundToInt(currentValue);
		}
	}
}
