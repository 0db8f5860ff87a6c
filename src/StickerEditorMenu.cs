using UnityEngine;

// The sticker editor stage: the camera looks at it from cameraOffset while the menu is open, and
// while it is open the gameplay recording is kept running (Game.forceRecord).
public class StickerEditorMenu : MonoBehaviour
{
	public Vector3 cameraOffset = new Vector3(5f, 2f, 0f);

	bool? childrenShown;

	public bool shouldBeRecording
	{
		get { return Game.Instance.IsInStickerEditor; }
	}

	public Vector3 desiredCameraPosition
	{
		get { return transform.position + cameraOffset; }
	}

	public Vector3 desiredCameraLookat
	{
		get { return transform.position; }
	}

	// Its UI shows while the menu is (partly) in.
	void Update()
	{
		transform.SetChildrenActive(Game.Instance.stickerEditorMenuAmount > 0, ref childrenShown);
	}
}
