using UnityEngine;

// Text drawn in the world. It keeps what it shows: a translation with a number or string put into
// its {0}, or a text set outright, and how it is drawn.
public class FontRenderer : MonoBehaviour
{
	[SerializeField]
	TranslationReference m_translationKey;

	// A new translation replaces a text set outright.
	public TranslationReference translationKey
	{
		get { return m_translationKey; }
		set
		{
			m_translationKey = value;
			actualText = null;
		}
	}
	public int numberToInsert;
	public string stringToInsert;

	public Color color = Color.white;
	public Color outlineColor = Color.black;
	public float fontSize = 1;

	public float animateInStartingAtUnscaledTime;
	public float animateOutStartingAtUnscaledTime;

	string actualText;

	public void SetActualText(string value)
	{
		actualText = value;
	}

	// What it shows now: the text set outright if any, else the translation with the string (if
	// set) or the number inserted.
	public string text
	{
		get
		{
			if (actualText != null || translationKey == null)
			{
				return actualText ?? string.Empty;
			}

			return string.Format(translationKey.Translation ?? string.Empty, stringToInsert ?? numberToInsert.ToString());
		}
	}
}
