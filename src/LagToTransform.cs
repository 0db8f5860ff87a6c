using System;
using UnityEngine;

// Moves its transform toward the position and rotation its callback asks for, with spring-like
// lag: m_acceleration pulls toward the target each second, m_drag removes velocity each frame.
public class LagToTransform : MonoBehaviour
{
	public delegate void DesiredTransform(LagToTransform lagger, out Vector3 position, out Quaternion rotation, out float fieldOfView, out bool instantThisFrame);

	public DesiredTransform callback;
	public Action onTransformChanged;

	public float m_drag = 0.8f;
	public float m_acceleration = 5;

	// While above 0 each update jumps straight to the target and counts down.
	public int setToFinalForNextNFrames;

	public Vector3 currPosition { get; private set; }

	Vector3 velocity;

	void LateUpdate()
	{
		Move(false);
	}

	public void InstantUpdate()
	{
		Move(true);
	}

	void Move(bool instant)
	{
		if (callback == null)
		{
			return;
		}

		// The transform may have been moved by others (scene re-basing), so lag continues from it.
		currPosition = transform.position;

		Vector3 position;
		Quaternion rotation;
		float fieldOfView;
		bool instantThisFrame;
		callback(this, out position, out rotation, out fieldOfView, out instantThisFrame);

		if (setToFinalForNextNFrames > 0)
		{
			setToFinalForNextNFrames--;
			instant = true;
		}

		if (instant || instantThisFrame)
		{
			velocity = Vector3.zero;
			currPosition = position;
			transform.rotation = rotation;
		}
		else
		{
			var dt = Time.unscaledDeltaTime;
			velocity = velocity * (1 - Mathf.Clamp01(m_drag)) + (position - currPosition) * (m_acceleration * dt);
			currPosition += velocity;
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Mathf.Clamp01(m_acceleration * dt));
		}

		transform.position = currPosition;

		if (onTransformChanged != null)
		{
			onTransformChanged();
		}
	}
}
