using UnityEngine;
using UnityEngine.Purchasing;

// A playable character (an asset listed in GlobalReferences.characters): its store products and its
// three slices. lockedCombinationProductNames[mask] is the product that unlocks the slices whose
// bits (1 << CharacterSlice.Type) are set in mask; 7 is the whole character.
public class CharacterProperties : ScriptableObject
{
	public string baseProductName;
	public string premiumProductName;
	public string[] lockedCombinationProductNames = new string[0];
	public int rarity;
	public bool unlockedByDefault;
	[System.NonSerialized]
	public int characterIndex;

	public CharacterSliceProperties head = new CharacterSliceProperties();
	public CharacterSliceProperties body = new CharacterSliceProperties();
	public CharacterSliceProperties legs = new CharacterSliceProperties();

	public static int NumCharacters
	{
		get { return GlobalReferences.Instance.characters.Length; }
	}

	public static CharacterProperties GetCharacterProperties(int index)
	{
		return GlobalReferences.Instance.characters[index];
	}

	// True when some character sold by slices has its full set priced below its slices together.
	public static bool HasAnyLimitedOffers
	{
		get
		{
			foreach (var cprops in GlobalReferences.Instance.characters)
			{
				if (cprops != null && !cprops.unlockedByDefault && Utils.IsNullOrEmpty(cprops.premiumProductName) && cprops.ComboIsCheaperThanSinglePrice(7))
				{
					return true;
				}
			}

			return false;
		}
	}

	public CharacterSliceProperties GetPropertiesForSliceType(CharacterSlice.Type type)
	{
		var slice = type == CharacterSlice.Type.Head ? head : type == CharacterSlice.Type.Body ? body : legs;

		if (slice.unlockedValue == null)
		{
			// Saved as e.g. "character.pirate.head"; default characters start unlocked.
			string baseName = Utils.IsNullOrEmpty(baseProductName) ? "character" + characterIndex : baseProductName;
			slice.unlockedValue = Inventory.Instance.GetItem(baseName + "." + type.ToString().ToLowerInvariant(), unlockedByDefault ? -1 : 0);
		}

		return slice;
	}

	public Product GetPurchaseProductForLockedCombination(int mask)
	{
		if (lockedCombinationProductNames == null || mask <= 0 || mask >= lockedCombinationProductNames.Length || Utils.IsNullOrEmpty(lockedCombinationProductNames[mask]))
		{
			return null;
		}

		return Inventory.GetProduct(lockedCombinationProductNames[mask]);
	}

	public string GetLocalizedPriceForLockedCombination(int mask)
	{
		var product = GetPurchaseProductForLockedCombination(mask);
		return product != null ? product.metadata.localizedPriceString : string.Empty;
	}

	// Compares the combination's price with the sum of its single slices; false when any price is
	// unknown.
	public bool ComboIsCheaperThanSinglePrice(int mask)
	{
		var combo = GetPurchaseProductForLockedCombination(mask);
		if (combo == null)
		{
			return false;
		}

		decimal singles = 0;
		for (int bit = 0; bit < (int)CharacterSlice.Type.Count; bit++)
		{
			if ((mask & (1 << bit)) != 0)
			{
				var single = GetPurchaseProductForLockedCombination(1 << bit);
				if (single == null)
				{
					return false;
				}

				singles += single.metadata.localizedPrice;
			}
		}

		return combo.metadata.localizedPrice < singles;
	}
}
