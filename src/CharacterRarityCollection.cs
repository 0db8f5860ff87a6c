/*
 * Holds one rarity value and the list of characters that share it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using PListCreator;

public class CharacterRarityCollection
{
	public int rarity;
	public List<CharacterProperties> list = new List<CharacterProperties>();
}
