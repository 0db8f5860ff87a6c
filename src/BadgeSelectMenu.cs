using UnityEngine;

// The badge selector beside the character turntable: the camera frames it from its own position.
// It holds one button per badge (index as in CharacterBadgeProperty.badges): choosing a badge buys
// it with coins when it can be afforded, and wears it once owned.
public class BadgeSelectMenu : MonoBehaviour
{
	public Vector3 cameraPositionOffset = new Vector3(6, 2, 0);
	public Vector3 cameraLookatOffset = new Vector3(0, 1, 0);
	public MeshButton[] badgeButtons = new MeshButton[0];
	// A badge to open on (e.g. one just won); -1 for none.
	public int overrideIndex = -1;
	public bool showFirstAffordable;
	public int selectedIndex;

	bool? childrenShown;

	public Vector3 desiredCameraPosition
	{
		get { return transform.position + cameraPositionOffset; }
	}

	public Vector3 desiredCameraLookat
	{
		get { return transform.position + cameraLookatOffset; }
	}

	// Chooses the badge the menu opens on: the override, else the first affordable one when asked,
	// else the one being worn.
	public void SortBadgeOrder()
	{
		var badges = CharacterBadgeProperty.Instance.badges;
		selectedIndex = Inventory.Instance.SelectedBadge.Value;

		if (overrideIndex >= 0)
		{
			selectedIndex = overrideIndex;
		}
		else if (showFirstAffordable)
		{
			int affordable = System.Array.FindIndex(badges, b => b.CanAfford);
			if (affordable >= 0)
			{
				selectedIndex = affordable;
			}
		}

		showFirstAffordable = false;
		selectedIndex = badges.Length > 0 ? Mathf.Clamp(selectedIndex, 0, badges.Length - 1) : 0;
	}

	public void ChooseBadge(int index)
	{
		var badge = CharacterBadgeProperty.Instance.badges[index];
		selectedIndex = index;

		if (badge.CanAfford)
		{
			Inventory.Instance.Coins.Value -= badge.price;
			Inventory.Instance.GetItem("badge." + badge.name).Bool = true;
			Inventory.Instance.BadgeCount.Value++;
		}

		if (badge.IsOwned)
		{
			Inventory.Instance.SelectedBadge.Value = index;
		}
	}

	// Its UI shows while the menu is (partly) in. The buy-a-badge button asks for the first
	// affordable badge just after opening the menu, so the choice is made again then.
	void Update()
	{
		transform.SetChildrenActive(Game.Instance.badgeSelectMenuAmount > 0, ref childrenShown);

		if (showFirstAffordable)
		{
			SortBadgeOrder();
		}

		var badges = CharacterBadgeProperty.Instance.badges;
		for (int i = 0; i < badgeButtons.Length && i < badges.Length; i++)
		{
			badgeButtons[i].interactable = badges[i].IsOwned || badges[i].CanAfford;
			badgeButtons[i].flashInvertColours = i == selectedIndex;
		}
	}
}
