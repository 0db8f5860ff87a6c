using UnityEngine;

// The scene's camera. Nothing is rendered here: it keeps the camera's transform, culling mask and
// screen size, and projects points with a fixed vertical field of view.
public class MainCamera : MonoBehaviour
{
	const float FieldOfView = 50;

	public static MainCamera Instance { get; private set; }

	// Replaces the game's own camera target while it IsValid (the launcher sets one).
	public static CameraState overrideCameraState = new CameraState();

	public int cullingMask = -1;

	public static Vector3 InstancePos
	{
		get { return Instance.transform.position; }
		set { Instance.transform.position = value; }
	}

	public static Transform InstanceTransform
	{
		get { return Instance.transform; }
	}

	public int pixelWidth
	{
		get { return Screen.width; }
	}

	public int pixelHeight
	{
		get { return Screen.height; }
	}

	public float aspect
	{
		get { return (float)Screen.width / Screen.height; }
	}

	void Awake()
	{
		Instance = this;
	}

	// Pixels from the bottom left; z is the distance in front of the camera.
	public Vector3 WorldToScreenPoint(Vector3 position)
	{
		var local = transform.InverseTransformPoint(position);
		var focal = pixelHeight * 0.5f / Mathf.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
		var depth = Mathf.Abs(local.z) < 0.0001f ? 0.0001f : local.z;

		return new Vector3(pixelWidth * 0.5f + local.x * focal / depth, pixelHeight * 0.5f + local.y * focal / depth, local.z);
	}
}
