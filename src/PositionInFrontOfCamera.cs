using UnityEngine;

// Keeps an object at a fixed spot in front of the main camera, facing it.
public class PositionInFrontOfCamera : MonoBehaviour
{
	public enum CameraType
	{
		StartupCamera,
		CheckpointStart
	}

	// The field of view that offsets are measured at.
	const float ReferenceFieldOfView = 50;

	// In the side view's axes (see GetPositionInFrontOfCamera): -x is ahead of the camera.
	public Vector3 offset = new Vector3(-1, 0, 0);
	public bool fitToAspect;

	public static CameraState GetCameraStateForType(CameraType type)
	{
		var game = Game.Instance;
		var state = new CameraState();
		state.fov = game.defaultFieldOfView;

		if (type == CameraType.StartupCamera)
		{
			state.pos = game.startupCameraPosition;
			state.rot = game.startupCameraRotation;
		}
		else
		{
			state.pos = game.checkpointStartCameraPosition;
			state.rot = game.checkpointStartCameraRotation;
		}

		return state;
	}

	// The game's cameras look along -x. The offset is given in those axes and, with
	// rotateWithCamera, turned with the camera. scaleWithFieldOfView keeps the same part of the
	// view for a wider or narrower camera; fitToAspect pushes the point back on portrait screens
	// so it still fits across.
	public static Vector3 GetPositionInFrontOfCamera(CameraState state, Vector3 offset, bool rotateWithCamera, bool scaleWithFieldOfView, bool fitToAspect)
	{
		if (rotateWithCamera)
		{
			offset = state.rot * Quaternion.Euler(0, 90, 0) * offset;
		}

		if (scaleWithFieldOfView && state.fov > 0)
		{
			offset *= Mathf.Tan(ReferenceFieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Tan(state.fov * 0.5f * Mathf.Deg2Rad);
		}

		if (fitToAspect && Game.aspectRatio < 1)
		{
			offset /= Game.aspectRatio;
		}

		return state.pos + offset;
	}

	// Game places every one of these each time the camera moves.
	void Awake()
	{
		Game.Instance.positionInFrontOfCameras.AddUnique(this);
	}

	void OnDestroy()
	{
		if (Game.Instance != null)
		{
			Game.Instance.positionInFrontOfCameras.Remove(this);
		}
	}

	public void UpdateTransform()
	{
		var cam = MainCamera.InstanceTransform;
		var state = new CameraState();
		state.pos = cam.position;
		state.rot = cam.rotation;
		state.fov = ReferenceFieldOfView;

		transform.position = GetPositionInFrontOfCamera(state, offset, true, false, fitToAspect);
		transform.rotation = cam.rotation * Quaternion.Euler(0, 180, 0);
	}
}
