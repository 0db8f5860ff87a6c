using UnityEngine;

// The scene's lighting. Only the state the game reads is kept: nothing is lit here.
public class LightingSettings
{
	public class State
	{
		public float roadHeightOffset;
	}

	public static readonly LightingSettings Instance = new LightingSettings();

	public State m_currentState = new State();

	// Moves world-placed effects with the scene when it is re-based; there are none here.
	public void OffsetEffects(Vector3 offset)
	{
	}
}
