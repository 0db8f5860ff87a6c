// Shared state of the objects that are cut away when they stand between the camera and the player.
public static class CutHoleIfInFrontOfCamera
{
	// Game.unscaledTime when something was last found between the camera and the player.
	public static float lastIntersectionAtTime = -100;
}
