/*
 * Global debug switches read from elsewhere in the game. Each field is a plain static that any
 * code may change at runtime, and nothing here checks or resets them. Most are off by default;
 * camera change and music start enabled.
 */
using UnityEngine;

public static class DebugOptions
{
	public static bool AllowCameraChange = true;

	public static bool AllowFirstPerson = false;
	public static bool Invincible = false;
	public static bool PostProcessing = false;

	public static bool Slomo = false;
	public static bool SuperSlomo = false;

	public static bool ShowMusicDebug = false;

	public static bool AllowMusic = true;

	public static bool PoorDevice = false;

	public static int ForcedCameraAngle = -1;

	public static bool NoEndGameButtons = false;
	public static bool ForceAlwaysShowAdIfAvailable = false;
	public static bool ForceAlwaysShowReviveOption = false;
	public static bool Force_9x16_AspectRatio = false;
	public static bool Force_LimitedOfferIsRunning = false;

	public static int ForceDeathText = -1;// 0 = RunningOver, 1 = RunningOverBoost

	public static bool ForceDontDrawBackground;

	public static int WorldTypeForChallengeTest = 0;

	public static int LiveTuneProfileSetting = 0;//0 by default
}
