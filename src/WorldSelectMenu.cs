using UnityEngine;

// The world select stage: the camera looks at it from cameraOffset while the menu is open.
// velocity is its scroll speed, which nudges the character turntable.
public class WorldSelectMenu : MonoBehaviour
{
	public Vector3 cameraOffset = new Vector3(5f, 2f, 0f);
	public float velocity;

	public Vector3 desiredCameraPosition
	{
		get { return transform.position + cameraOffset; }
	}

	public Vector3 desiredCameraLookat
	{
		get { return transform.position; }
	}

	// Runs every frame: the menu's canvas shows while the menu is (partly) in, and opening the menu
	// counts as having seen the mode select button.
	public void UpdateMenu()
	{
		transform.SetChildrenActive(Game.Instance.worldSelectMenuAmount > 0);


		if (Game.Instance.IsInWorldSelect && !Inventory.Instance.HasSeenModeSelectButton.Bool)
		{
			Inventory.Instance.HasSeenModeSelectButton.Bool = true;
		}
	}
}
