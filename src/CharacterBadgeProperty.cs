using System;
using System.Collections.Generic;
using UnityEngine;

// The badges a character can wear: each is bought with coins once and saved as "badge.<name>".
// The scene's object holds the list; without one an empty list is made on first use.
public class CharacterBadgeProperty : MonoBehaviour
{
	[Serializable]
	public class Badge
	{
		public string name;
		public int price;

		public bool IsOwned
		{
			get { return Inventory.Instance.GetItem("badge." + name).Bool; }
		}

		public bool CanAfford
		{
			get { return !IsOwned && price <= Inventory.Instance.Coins.Value; }
		}
	}

	private static CharacterBadgeProperty s_instance;

	public Badge[] badges = new Badge[0];
	// Index of a badge won during the current game (0: none).
	public int unlockedBadgeThisGame;

	public static CharacterBadgeProperty Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("CharacterBadgeProperty").AddComponent<CharacterBadgeProperty>();
			}

			return s_instance;
		}
	}

	public bool CanAffordBadge
	{
		get { return Array.Exists(badges, b => b.CanAfford); }
	}

	// How many of the badges' distinct prices the player can pay for an unowned badge (0 to 5).
	public int HighestPricePoint
	{
		get
		{
			var prices = new HashSet<int>();
			foreach (var badge in badges)
			{
				if (badge.CanAfford)
				{
					prices.Add(badge.price);
				}
			}

			return Mathf.Min(prices.Count, 5);
		}
	}

	public int UnlockedBadgeThisGame
	{
		get { return unlockedBadgeThisGame; }
	}

	void Awake()
	{
		s_instance = this;
	}
}
