using UnityEngine;

// The world select stage: the camera looks at it from cameraOffset while the menu is open. It holds
// one button per world (index = WorldType), shown once the world is unlocked and flashing while it
// is new; the row scrolls to centre the selected world, and velocity is that scroll this frame,
// which nudges the character turntable.
public class WorldSelectMenu : MonoBehaviour
{
	public Vector3 cameraOffset = new Vector3(5f, 2f, 0f);
	public MeshButton[] worldButtons = new MeshButton[0];
	public float buttonSpacing = 5f;
	public float velocity;

	float scroll;
	bool? childrenShown;

	public Vector3 desiredCameraPosition
	{
		get { return transform.position + cameraOffset; }
	}

	public Vector3 desiredCameraLookat
	{
		get { return transform.position; }
	}

	// Runs every frame: the menu's canvas shows while the menu is (partly) in.
	public void UpdateMenu()
	{
		transform.SetChildrenActive(Game.Instance.worldSelectMenuAmount > 0, ref childrenShown);

		velocity = (Inventory.Instance.SelectedWorldType.Value - scroll) * (1 - Mathf.Pow(0.9f, Game.unscaledDeltaTime * 60));
		scroll += velocity;

		for (int i = 0; i < worldButtons.Length; i++)
		{
			var world = World.worlds[i];
			worldButtons[i].gameObject.SetActive(world.IsUnlocked);
			worldButtons[i].flashInvertColours = world.ShouldShowNewIndicator;
			worldButtons[i].transform.localPosition = Vector3.right * (i - scroll) * buttonSpacing;
		}
	}

	// A world's button: an unlocked world is saved as the selected one and the scene reloads into it.
	public void SelectWorld(int index)
	{
		if (World.worlds[index].IsUnlocked)
		{
			Inventory.Instance.SelectedWorldType.Value = index;
			Game.Instance.SnapOutOfWorldSelect();
			Game.Instance.ReloadScene();
		}
	}
}
