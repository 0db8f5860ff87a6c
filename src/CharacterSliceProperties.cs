using System;

// One slice (head, body or legs) of a character. unlockedValue is its saved unlock state: 0 locked,
// -1 bought or unlocked by default, above 0 won in the launcher; CharacterProperties names it.
[Serializable]
public class CharacterSliceProperties
{
	[NonSerialized]
	public InventoryItem unlockedValue;
}
