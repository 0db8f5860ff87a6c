using UnityEngine;

// A text by its translation key; Translation gives it in the current language.
public class TranslationReference
{
	public readonly string key;
	readonly bool warnIfMissing;
	bool hasWarned;

	public TranslationReference(string key, bool warnIfMissing)
	{
		this.key = key;
		this.warnIfMissing = warnIfMissing;
	}

	// The current language's text, else English, else the key (null for a null key).
	public string Translation
	{
		get
		{
			var translations = Translations.Instance;
			if (warnIfMissing && !hasWarned && !translations.HasKey(key))
			{
				hasWarned = true;
				Debug.LogWarning("No translation for key " + key);
			}

			return translations.GetTranslation(key);
		}
	}
}
