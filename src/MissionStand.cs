using UnityEngine;

// The stand in the level that offers a mission. ActiveInstance is the enabled one.
public class MissionStand : MonoBehaviour
{
	public static MissionStand ActiveInstance { get; private set; }

	public FontRenderer rewardText;
	public Transform zoomedInMenu;

	void OnEnable()
	{
		ActiveInstance = this;
	}

	void OnDisable()
	{
		if (ActiveInstance == this)
		{
			ActiveInstance = null;
		}
	}

	// Keeps the stand in place when the scene is re-based by offset.
	public static void ResetScene(Vector3 offset, bool sceneReloaded = true)
	{
		if (ActiveInstance != null)
		{
			ActiveInstance.transform.position += offset;
		}
	}
}
