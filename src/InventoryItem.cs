/*
 * An integer setting cached in memory and stored in PlayerPrefs under its name. Each assignment
 * writes it straight through to PlayerPrefs. It reloads from PlayerPrefs when
 * Inventory.currentGenerationId changes. Procedural or unnamed items never touch PlayerPrefs.
 */
using UnityEngine;
using PListCreator;
using Assets.Scripts;

public class InventoryItem
{
	public bool isProceduralValue;
	public string name;
	public int defaultValue;
	private int loadedGenerationId;
	
	private bool hasChangedSinceLoaded;
	private int tempValue;

	public void Save() {
		if (hasChangedSinceLoaded && Utils.IsNotNullOrEmpty(name) && !isProceduralValue) {
			loadedGenerationId = Inventory.currentGenerationId;

			PlayerPrefs.SetInt(name, tempValue);
			hasChangedSinceLoaded = false;
		}
	}

	public int SetMax(int max) {
		if (max > Value) {
			Value = max;
		}

		return Value;
	}

	public int Value {
		get 
		{
			if (loadedGenerationId != Inventory.currentGenerationId && Utils.IsNotNullOrEmpty(name) && !isProceduralValue) {
				hasChangedSinceLoaded = false;
				loadedGenerationId = Inventory.currentGenerationId;
				
				tempValue = PlayerPrefs.GetInt (name, defaultValue);
			}
			
			return tempValue;
		}
		set {

			// After a save the flag is cleared again, so nearly every assignment to a named item
			// writes, even when the value is unchanged.
			if (!hasChangedSinceLoaded || value != Value) {
				tempValue = value;
				loadedGenerationId = Inventory.currentGenerationId;
				hasChangedSinceLoaded = true;
				
				Save();
			}
		}
	}

	public static implicit operator int(InventoryItem item) {
		return item.Value;
	}

	public bool Bool
	{
		get 
		{
			return (Value != 0);
		}
		set
		{
			if (Bool != value) {
				Value = value ? 1 : 0;
			}
		}
	}
}
