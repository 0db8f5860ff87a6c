using System.Collections.Generic;
using UnityEngine;

// The prize launcher: a launch (paid with coins at the machine, or given by an ad, a purchase or a
// gift) spins for a while, then unlocks one locked character slice (its unlock value set to
// 1); the last slice of a character unlocks the character. The camera frames the machine from its
// own position.
public class CharacterLauncherMachine : MonoBehaviour
{
	public Vector3 cameraPositionOffset = new Vector3(8, 3, 0);
	public Vector3 cameraLookatOffset = new Vector3(0, 1.5f, 0);
	public float currentCameraDrag = 0.85f;
	public float currentCameraAcceleration = 3;
	public float spinDuration = 2;
	public float launchDuration = 1.5f;

	public bool hasStartedLaunch { get; private set; }

	private float launchTimeLeft;

	public Vector3 currentCameraPosition
	{
		get { return transform.position + cameraPositionOffset; }
	}

	// The view follows the launched prize upward.
	public Vector3 currentCameraLookat
	{
		get
		{
			float rise = hasStartedLaunch ? Mathf.InverseLerp(launchDuration, 0, launchTimeLeft) * 2 : 0;
			return transform.position + cameraLookatOffset + Vector3.up * rise;
		}
	}

	// The machine's own button: a launch for coinsNeededForNextPrize coins.
	public void Launch()
	{
		var inventory = Inventory.Instance;
		if (!hasStartedLaunch && inventory.Coins.Value >= MainButtons.coinsNeededForNextPrize)
		{
			inventory.Coins.Value -= MainButtons.coinsNeededForNextPrize;
			inventory.WinAPrizePurchaseCount.Value++;
			StartLaunch(spinDuration + launchDuration);
		}
	}

	public void LaunchWithoutSpin()
	{
		Yodo1AdManager.instance.isYodo1PurchaseLaunch = false;
		StartLaunch(launchDuration);
	}

	// A launch paid for by a purchase or a watched ad.
	public void Yodo1PurchaseLaunch()
	{
		Yodo1AdManager.instance.isYodo1PurchaseLaunch = true;
		StartLaunch(spinDuration + launchDuration);
	}

	void StartLaunch(float duration)
	{
		hasStartedLaunch = true;
		launchTimeLeft = duration;
		// No retry video while a capsule is on its way; FinishLaunch offers it again.
		Yodo1AdManager.instance.controlGachaAdButtonObj(false);

		// A hidden machine does not run, so the prize is given at once.
		if (!gameObject.activeInHierarchy)
		{
			FinishLaunch();
		}
	}

	void Update()
	{
		if (hasStartedLaunch)
		{
			launchTimeLeft -= Time.unscaledDeltaTime;
			if (launchTimeLeft <= 0)
			{
				FinishLaunch();
			}
		}
	}

	// Leaving the machine mid-launch still gives the prize.
	void OnDisable()
	{
		if (hasStartedLaunch)
		{
			FinishLaunch();
		}
	}

	void FinishLaunch()
	{
		hasStartedLaunch = false;
		Yodo1AdManager.instance.refreshGachaAdButtonRetry();

		// A holiday gift's launch gives its slot (0 legs, 1 body, 2 head) of the God of Wealth; any
		// other a locked slice of the most common (lowest rarity) group that still has one, picked by
		// the saved value, which is then drawn anew.
		var inventory = Inventory.Instance;
		var control = Game.Instance.yodo1Control;
		CharacterSliceProperties prize = null;
		int lowest = int.MaxValue;
		foreach (var cprops in GlobalReferences.Instance.characters)
		{
			if (cprops != null && control.CNYLaunchIndex >= 0 && cprops.baseProductName == "character.godofwealth")
			{
				prize = cprops.GetPropertiesForSliceType((CharacterSlice.Type)control.CNYLaunchIndex);
			}
			else if (cprops != null && LockedSlices(cprops).Count > 0)
			{
				lowest = Mathf.Min(lowest, cprops.rarity);
			}
		}

		if (control.CNYLaunchIndex < 0 && lowest < int.MaxValue)
		{
			var locked = new List<CharacterSliceProperties>();
			foreach (var grouped in GlobalReferences.Instance.GetCharacterRarityCollection(lowest).list)
			{
				locked.AddRange(LockedSlices(grouped));
			}

			prize = locked[inventory.RandomValueForNextCharacterUnlock.Value % locked.Count];
			inventory.RandomValueForNextCharacterUnlock.Value = Random.Range(0, int.MaxValue);
		}

		control.CNYLaunchIndex = -1;
		if (prize != null && prize.unlockedValue.Value == 0)
		{
			prize.unlockedValue.Value = 1;
			inventory.CharacterUnlockCount.Value++;
		}
	}

	// A character's locked slices; one sold whole (premiumProductName) gives none.
	static List<CharacterSliceProperties> LockedSlices(CharacterProperties cprops)
	{
		var locked = new List<CharacterSliceProperties>();
		for (int t = 0; Utils.IsNullOrEmpty(cprops.premiumProductName) && t < (int)CharacterSlice.Type.Count; t++)
		{
			var slice = cprops.GetPropertiesForSliceType((CharacterSlice.Type)t);
			if (slice.unlockedValue.Value == 0)
			{
				locked.Add(slice);
			}
		}

		return locked;
	}
}
