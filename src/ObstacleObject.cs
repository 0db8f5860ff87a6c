using UnityEngine;

// Obstacles placed in the level. None are placed by this build's level, so there is nothing to
// move when the scene is re-based.
public static class ObstacleObject
{
	public static void ResetScene(Vector3 offset)
	{
	}
}
