using System;
using System.Collections.Generic;
using UnityEngine;

// The player: two feet stepping along +z (hold to swing the back foot forward, release to plant
// it), a head above them, and the fall-over and revive states. Feet and head are child objects
// made in Awake when the prefab has none.
public class BiPed : MonoBehaviour
{
	[Serializable]
	public class MovementProperties
	{
		public float stepSpeed = 2.5f;
		public float maxStride = 1.6f;
		public float footLength = 0.25f;
		public float reviveDuration = 1.5f;
	}

	public enum DeathType
	{
		None,
		Crack,
		Stretch,
		Ice,
		HitByCar,
		ReachedCheckpoint,
		MenuSwap,
	}

	// A tracked part of the body with its rest pose (position relative to the feet).
	public class BodyPart : MonoBehaviour
	{
		public Vector3 initialPosition;
		public Quaternion initialRotation = Quaternion.identity;

		public Vector3 center
		{
			get { return transform.position; }
		}
	}

	public static BiPed Instance;
	public static BiPed ActiveDeadInstance;

	public static Vector3 InstancePos
	{
		get { return Instance != null ? Instance.averageFootPos : Vector3.zero; }
	}

	public BodyPart head;
	public BodyPart[] feet;

	public DeathType deathType;
	public bool hasFallenOver;
	public float unscaledTimeOfDeath;
	public int numberOfRevives;
	public bool isReversingDeath;
	public float amountThroughResurection;
	public BodyPart footThatCausedDeath;
	public Vector3 wasHitByCarAtPoint = new Vector3(-10000, 0, 0);

	private float[] footZ = new float[2];
	private int swingingFoot;
	private float dontPlayImpactSoundsUntil;
	private static MovementProperties s_defaultMovement = new MovementProperties();

	public bool HasStartedStepping { get; private set; }

	public Vector3 averageFootPos
	{
		get { return transform.TransformPoint(new Vector3(0, 0, (footZ[0] + footZ[1]) * 0.5f)); }
	}

	public Vector3 pelvisCenter
	{
		get { return averageFootPos + transform.up * 0.9f; }
	}

	public Vector3 bellyCenter
	{
		get { return averageFootPos + transform.up * 1.1f; }
	}

	public Vector3 headCenter
	{
		get { return head.transform.position; }
	}

	public BodyPart endangeredFoot
	{
		get { return feet[swingingFoot]; }
	}

	public IEnumerable<MeshFilter> allBodies
	{
		get
		{
			foreach (var filter in GetComponentsInChildren<MeshFilter>())
			{
				if (filter.sharedMesh != null)
				{
					yield return filter;
				}
			}
		}
	}

	public float unscaledTimeSinceDeath
	{
		get { return hasFallenOver ? Game.unscaledTime - unscaledTimeOfDeath : 0; }
	}

	private MovementProperties movement
	{
		get
		{
			var game = Game.Instance;
			return game != null && game.movementProperties != null ? game.movementProperties : s_defaultMovement;
		}
	}

	void Awake()
	{
		Instance = this;
		head = GetOrCreatePart("Head", new Vector3(0, 1.6f, 0));
		feet = new[] { GetOrCreatePart("LeftFoot", new Vector3(-0.15f, 0, 0)), GetOrCreatePart("RightFoot", new Vector3(0.15f, 0, 0)) };
		head.initialPosition = head.transform.position - averageFootPos;
		head.initialRotation = head.transform.rotation;
	}

	BodyPart GetOrCreatePart(string partName, Vector3 localPosition)
	{
		var t = transform.Find(partName);
		if (t == null)
		{
			t = new GameObject(partName).transform;
			t.SetParent(transform, false);
			t.localPosition = localPosition;
		}

		var part = t.GetComponent<BodyPart>();
		return part != null ? part : t.gameObject.AddComponent<BodyPart>();
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
		if (ActiveDeadInstance == this) ActiveDeadInstance = null;
	}

	void Update()
	{
		var props = movement;

		if (isReversingDeath)
		{
			amountThroughResurection = Mathf.Min(1, amountThroughResurection + Time.unscaledDeltaTime / props.reviveDuration);
			if (amountThroughResurection >= 1)
			{
				FinishRevive();
			}
		}
		else if (!hasFallenOver && Game.Instance != null && Game.Instance.IsInGameplay)
		{
			Step(props);
		}

		PlaceParts();
	}

	void Step(MovementProperties props)
	{
		int other = 1 - swingingFoot;

		if (Game.Instance.IsInputHeld)
		{
			HasStartedStepping = true;
			footZ[swingingFoot] += props.stepSpeed * Time.deltaTime;

			if (footZ[swingingFoot] - footZ[other] > props.maxStride)
			{
				FallOver(DeathType.Stretch);
			}
		}
		else if (footZ[swingingFoot] > footZ[other])
		{
			// The foot is planted: into a crack it falls, else the step counts and the feet swap.
			PlaceParts();
			var ground = Ground.MainPlayerInstance;
			Crack crack = null;
			if (ground != null)
			{
				crack = ground.CrackOverlapping(ground.transform.InverseTransformPoint(feet[swingingFoot].transform.position).z, props.footLength);
			}

			if (crack != null)
			{
				if (Game.Instance.yodo1Control != null)
				{
					Game.Instance.yodo1Control.yodo1CurrentCrack = crack;
				}

				FallOver(DeathType.Crack);
			}
			else
			{
				if (Score.Instance != null)
				{
					Score.Instance.AddStep(1);
				}

				swingingFoot = other;
			}
		}
	}

	void PlaceParts()
	{
		for (int i = 0; i < 2; i++)
		{
			var p = feet[i].transform.localPosition;
			feet[i].transform.localPosition = new Vector3(p.x, p.y, footZ[i]);
		}

		float mid = (footZ[0] + footZ[1]) * 0.5f;
		// A fallen body lies forward along the road.
		head.transform.localPosition = hasFallenOver ? new Vector3(0, 0.2f, mid + 1.4f) : new Vector3(0, 1.6f, mid);
	}

	// warnEarly also reports a stride past three quarters of the limit (the camera's warning zone).
	public bool hasStretchedToFar(bool warnEarly)
	{
		if (hasFallenOver)
		{
			return false;
		}

		var stride = footZ[swingingFoot] - footZ[1 - swingingFoot];
		return stride > movement.maxStride * (warnEarly ? 0.75f : 1f);
	}

	// Acts once: a fallen player stays fallen until revived.
	public void FallOver(DeathType type)
	{
		if (hasFallenOver)
		{
			return;
		}

		deathType = type;
		hasFallenOver = true;
		unscaledTimeOfDeath = Game.unscaledTime;
		footThatCausedDeath = feet[swingingFoot];

		// Only the latest body stays lying in the scene.
		if (ActiveDeadInstance != null && ActiveDeadInstance != this)
		{
			Destroy(ActiveDeadInstance.gameObject);
		}

		ActiveDeadInstance = this;
		PlaceParts();

		if (Instance == this && Game.Instance != null)
		{
			Game.Instance.PlayerDied();
		}
	}

	public bool StartRevive()
	{
		if (!hasFallenOver || isReversingDeath)
		{
			return false;
		}

		isReversingDeath = true;
		amountThroughResurection = 0;
		numberOfRevives++;
		return true;
	}

	// The fatal foot goes back beside the other one and the player stands up again.
	void FinishRevive()
	{
		isReversingDeath = false;
		hasFallenOver = false;
		deathType = DeathType.None;
		footZ[swingingFoot] = footZ[1 - swingingFoot];

		if (ActiveDeadInstance == this)
		{
			ActiveDeadInstance = null;
		}

		if (Instance == this && Game.Instance != null)
		{
			Game.Instance.Resurect();
		}
	}

	public void MoveWholeBody(Vector3 offset)
	{
		transform.position += offset;
	}

	// Puts the body at position (its feet centred there) facing rotation.
	public void RebaseWholeBody(Vector3 position, Quaternion rotation)
	{
		transform.rotation = rotation;
		transform.position = position - rotation * new Vector3(0, 0, (footZ[0] + footZ[1]) * 0.5f);
	}

	public void DontPlayImpactSoundsForUnscaledTime(float time)
	{
		dontPlayImpactSoundsUntil = Mathf.Max(dontPlayImpactSoundsUntil, Game.unscaledTime + time);
	}
}
