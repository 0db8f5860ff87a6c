using UnityEngine;

// The costume upsell stand at checkpoints. This scene places no stand, so a reset has nothing to
// move or respawn.
public static class CostumeUpsell
{
	public static void ResetScene(Vector3 moveBy, bool isSceneReload = true)
	{
	}
}
