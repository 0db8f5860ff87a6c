/*
 * Caches one PlayerPrefs string: Value reloads it whenever Inventory.currentGenerationId differs
 * from the generation last loaded or written. Setting Value writes through Save at once, which
 * only writes while a change is pending and name is non-empty.
 */
using UnityEngine;

// A string kept in PlayerPrefs under its name, cached like InventoryItem (reloaded when
// Inventory.currentGenerationId changes).
public class SavedString
{
	public string name;
	public string defaultValue;
	private int loadedGenerationId;
	private bool hasChangedSinceLoaded;
	private string tempValue;

	public void Save()
	{
		if (hasChangedSinceLoaded && Utils.IsNotNullOrEmpty(name))
		{
			loadedGenerationId = Inventory.currentGenerationId;
			PlayerPrefs.SetString(name, tempValue);
			hasChangedSinceLoaded = false;
		}
	}

	public string Value
	{
		get
		{
			if (loadedGenerationId != Inventory.currentGenerationId && Utils.IsNotNullOrEmpty(name))
			{
				hasChangedSinceLoaded = false;
				loadedGenerationId = Inventory.currentGenerationId;
				tempValue = PlayerPrefs.GetString(name, defaultValue);
			}

			// A null cached value falls back to defaultValue.
			return tempValue ?? defaultValue;
		}
		set
		{
			// Equal values are skipped only while a change is pending; reading Value here can
			// itself reload from PlayerPrefs first.
			if (!hasChangedSinceLoaded || value != Value)
			{
				tempValue = value;
				loadedGenerationId = Inventory.currentGenerationId;
				hasChangedSinceLoaded = true;

				Save();
			}
		}
	}
}
