using UnityEngine;

// The preview of a badge just unlocked, shown on the game-over screen.
public class BadgeUnlockUI : MonoBehaviour
{
	public FontRenderer badgeNameText;

	public void SetBadge(int index)
	{
		var badges = CharacterBadgeProperty.Instance.badges;
		if (badgeNameText != null && index >= 0 && index < badges.Length)
		{
			badgeNameText.SetActualText(badges[index].name);
		}
	}
}
