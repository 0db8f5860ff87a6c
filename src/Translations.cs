/*
 * Loads the language table once through Instance and builds a key-to-entry dictionary on the first
 * lookup, keeping both for later calls. The saved language index is checked on every read, so a
 * change made through Inventory takes effect on the next text fetched. TranslationReference reads
 * texts through HasKey and GetTranslation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The game's texts in each supported language, from the asset Resources/Translations.json. The
// chosen language is saved in Inventory's CurrentLanguage (-1, its default, means English).
public class Translations : ScriptableObject
{
	public enum SupportedLanguage
	{
		English,
		ChineseSimplified,
		ChineseTraditional
	}

	[Serializable]
	public class Entry
	{
		public string key;
		// One text per SupportedLanguage, in its order.
		public string[] text;
	}

	public Entry[] entries;

	Dictionary<string, Entry> byKey;
	static Translations s_instance;

	public static Translations Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Resources.Load<Translations>("Translations");
			}

			return s_instance;
		}
	}

	static int NumLanguages
	{
		get { return Enum.GetValues(typeof(SupportedLanguage)).Length; }
	}

	public SupportedLanguage currentLanguage
	{
		get
		{
			int value = Inventory.Instance.CurrentLanguage.Value;
			// Any saved value outside the enum reads as English: the default -1, or 3 with the
			// three languages.
			return value < 0 || value >= NumLanguages ? SupportedLanguage.English : (SupportedLanguage)value;
		}
		set { Inventory.Instance.CurrentLanguage.Value = (int)value; }
	}

	public void CycleLanguage()
	{
		// Wraps around: ChineseTraditional (2) gives (2 + 1) % 3 = 0, English. An invalid saved
		// value first reads as English, so it moves on to ChineseSimplified.
		Inventory.Instance.CurrentLanguage.Value = ((int)currentLanguage + 1) % NumLanguages;
	}

	public int NumTranslations
	{
		get { return entries.Length; }
	}

	public string GetTranslationKey(int index)
	{
		return entries[index].key;
	}

	public bool IsTranslated(int index)
	{
		// Checks only the current language, without the English fallback that GetTranslation uses.
		return Utils.IsNotNullOrEmpty(TextIn(entries[index], currentLanguage));
	}

	public bool HasKey(string key)
	{
		return key != null && Lookup().ContainsKey(key);
	}

	// The key's text in the current language, else in English, else the key itself.
	public string GetTranslation(string key)
	{
		if (key == null || !Lookup().TryGetValue(key, out Entry entry))
		{
			return key;
		}

		string text = TextIn(entry, currentLanguage);
		if (Utils.IsNullOrEmpty(text))
		{
			text = TextIn(entry, SupportedLanguage.English);
		}

		return Utils.IsNullOrEmpty(text) ? key : text;
	}

	static string TextIn(Entry entry, SupportedLanguage language)
	{
		// A missing or too-short text array gives null, which sends GetTranslation on to English.
		return entry.text != null && (int)language < entry.text.Length ? entry.text[(int)language] : null;
	}

	Dictionary<string, Entry> Lookup()
	{
		if (byKey == null)
		{
			byKey = new Dictionary<string, Entry>();
			foreach (var entry in entries)
			{
				// With duplicate keys, the last entry wins.
				byKey[entry.key] = entry;
			}
		}

		return byKey;
	}
}
