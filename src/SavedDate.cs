using System;
using UnityEngine;

// A date kept in PlayerPrefs under its name (as its Ticks, in a string pref), cached like InventoryItem:
// a new Inventory.currentGenerationId makes the next read reload it. An unset date is DateTime.MinValue.
public class SavedDate
{
	public string name;
	private int loadedGenerationId;
	private bool hasChangedSinceLoaded;
	private long tempTicks;

	public void Save()
	{
		if (hasChangedSinceLoaded && Utils.IsNotNullOrEmpty(name))
		{
			loadedGenerationId = Inventory.currentGenerationId;
			PlayerPrefs.SetString(name, tempTicks.ToString());
			hasChangedSinceLoaded = false;
		}
	}

	public DateTime Value
	{
		get
		{
			if (loadedGenerationId != Inventory.currentGenerationId && Utils.IsNotNullOrEmpty(name))
			{
				hasChangedSinceLoaded = false;
				loadedGenerationId = Inventory.currentGenerationId;
				long.TryParse(PlayerPrefs.GetString(name, string.Empty), out tempTicks);
			}

			return new DateTime(tempTicks);
		}
		set
		{
			if (!hasChangedSinceLoaded || value != Value)
			{
				tempTicks = value.Ticks;
				loadedGenerationId = Inventory.currentGenerationId;
				hasChangedSinceLoaded = true;

				Save();
			}
		}
	}

	public bool HasBeenSet
	{
		get { return Value.Ticks != 0; }
	}

	public void SetToNow()
	{
		Value = UnbiasedTime.Now;
	}

	// Negative once the date has passed (and for an unset date).
	public TimeSpan TimeUntil
	{
		get { return Value - UnbiasedTime.Now; }
		set { Value = UnbiasedTime.Now + value; }
	}

	public TimeSpan TimeSince
	{
		get { return UnbiasedTime.Now - Value; }
	}

	public bool HasBeenPassed
	{
		get { return UnbiasedTime.Now >= Value; }
	}
}
