/*
 * Chooses the end-of-run text each time the object is enabled: the new-best string, the
 * race-finish string, or a random translated DeathPhrase key other than the previous one. The text
 * then animates in now and out after holdTime.
 */
using UnityEngine;
using System.Collections.Generic;

public class YouDiedAnimator : MonoBehaviour
{
	public float holdTime;

	public string[] textOptions;
	public string[] phrases;

	/// <summary>
	/// Static, so the last phrase is remembered across instances and left out of the next pick.
	/// </summary>
	private static string lastChosenKey = null;
	
	void Start()
	{}
	
	void OnEnable()
	{
		List<string> keys = new List<string>();
		Translations translations = Translations.Instance;
		FontRenderer textRenderer = GetComponentInChildren<FontRenderer>();

		if (Score.Instance.isNewBest)
		{
			textRenderer.translationKey = Strings.NewBest;
		}
		else if (BiPed.Instance != null && BiPed.Instance.deathType == BiPed.DeathType.ReachedCheckpoint)
		{
			textRenderer.translationKey = Strings.RaceModeFinish;
		}
		else
		{
			if (DebugOptions.ForceDeathText >= 0)
			{
				// With a forced debug text, no phrase is excluded, so the forced index always
				// points into the same list.
				lastChosenKey = string.Empty;
			}

			for (int i = 0; i < translations.NumTranslations; ++i)
			{
				string key = translations.GetTranslationKey(i);
				if (key != lastChosenKey && key.StartsWith("DeathPhrase") &&
					translations.IsTranslated(i))
				{
					keys.Add(key);
				}
			}
			
			int index = Random.Range(0, keys.Count);
			if (DebugOptions.ForceDeathText >= 0)
			{
				// The forced index is clamped to the last key in the list.
				index = Mathf.Min(DebugOptions.ForceDeathText, keys.Count - 1);
			}

			lastChosenKey = keys.GetElementOrDefault(index);
			textRenderer.translationKey = new TranslationReference(lastChosenKey, false);
		}
		
		textRenderer.animateInStartingAtUnscaledTime = Game.unscaledTime;
		textRenderer.animateOutStartingAtUnscaledTime = Game.unscaledTime + holdTime;

		// Bit of a hack.
		transform.localScale = Vector3.one;
	}
}
