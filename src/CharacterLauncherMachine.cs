using System.Collections.Generic;
using UnityEngine;

// The prize launcher: a launch (paid with coins at the machine, or given by an ad, a purchase or a
// gift) spins for a while, then unlocks one random locked character slice (its unlock value set to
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

		var locked = new List<CharacterSliceProperties>();
		for (int c = 0; c < CharacterProperties.NumCharacters; c++)
		{
			var cprops = CharacterProperties.GetCharacterProperties(c);
			for (int t = 0; cprops != null && t < (int)CharacterSlice.Type.Count; t++)
			{
				var slice = cprops.GetPropertiesForSliceType((CharacterSlice.Type)t);
				if (slice.unlockedValue.Value == 0)
				{
					locked.Add(slice);
				}
			}
		}

		if (locked.Count > 0)
		{
			locked[Random.Range(0, locked.Count)].unlockedValue.Value = 1;
			Inventory.Instance.CharacterUnlockCount.Value++;
		}
	}
}
