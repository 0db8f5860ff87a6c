using System.Collections.Generic;
using UnityEngine;

// The prize launcher: a launch spins for a while, then unlocks one random locked character slice
// (its unlock value set to 1). The camera frames the machine from its own position.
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

	public void LaunchWithoutSpin()
	{
		StartLaunch(launchDuration);
	}

	// A launch paid for by a purchase or a watched ad.
	public void Yodo1PurchaseLaunch()
	{
		StartLaunch(spinDuration + launchDuration);
	}

	void StartLaunch(float duration)
	{
		hasStartedLaunch = true;
		launchTimeLeft = duration;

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

	void FinishLaunch()
	{
		hasStartedLaunch = false;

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
