using UnityEngine;

// A camera placement (position, rotation, field of view) with the lag to reach it. A fresh state
// has no field of view and counts as unset.
public class CameraState
{
	public Vector3 pos;
	public Quaternion rot = Quaternion.identity;
	public float fov;
	// Negative drag ignores the state, zero snaps to it, positive replaces the lagger's drag.
	public float drag;
	public float acceleration;

	public bool IsValid
	{
		get { return fov > 0; }
	}
}
