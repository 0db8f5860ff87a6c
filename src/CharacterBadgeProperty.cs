using System;
using System.Collections.Generic;
using UnityEngine;

// The badges a character can wear: each is bought with coins once and saved as "badge.<name>"; a
// free one (the first, "none") is owned from the start. The scene's object holds the list; without
// one an empty list is made on first use.
public class CharacterBadgeProperty : MonoBehaviour
{
	[Serializable]
	public class Badge
	{
		public string name;
		public int price;

		public bool IsOwned
		{
			get { return price == 0 || Inventory.Instance.GetItem("badge." + name).Bool; }
		}

		public bool CanAfford
		{
			get { return !IsOwned && price <= Inventory.Instance.Coins.Value; }
		}
	}

	private static CharacterBadgeProperty s_instance;

	public Badge[] badges = new Badge[0];

	// The badges owned as the run started, one bit each: taken on the run's first frame.
	int ownedBeforeRun;
	bool inRun;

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

	// The index of a badge that came during the current run (e.g. a KTPlay reward), else 0.
	public int UnlockedBadgeThisGame
	{
		get
		{
			if (!inRun)
			{
				return 0;
			}

			for (int i = 1; i < badges.Length; i++)
			{
				if ((ownedBeforeRun & (1 << i)) == 0 && badges[i].IsOwned)
				{
					return i;
				}
			}

			return 0;
		}
	}

	void Awake()
	{
		s_instance = this;
	}

	void Update()
	{
		bool stepping = Game.Instance.HasPlayerStartedStepping;
		if (stepping && !inRun)
		{
			ownedBeforeRun = 0;
			for (int i = 0; i < badges.Length; i++)
			{
				ownedBeforeRun |= badges[i].IsOwned ? 1 << i : 0;
			}
		}

		inRun = stepping;
	}
}
