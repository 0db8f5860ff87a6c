using System;
using System.Collections.Generic;
using UnityEngine;

// The player: two feet stepping along +z (hold to swing the back foot forward, release to plant
// it), a head above them, and the fall-over and revive states. Feet and head are child objects
// made in Awake when the prefab has none. A planted foot is tested against the cracks of
// Game.mainPlayerGround: on an open crack the player falls, else each crack stepped over scores.
public class BiPed : MonoBehaviour
{
	[Serializable]
	public class MovementProperties
	{
		public float stepSpeed = 2.5f;
		public float maxStride = 1.6f;
		public float footLength = 0.25f;
		public float reviveDuration = 1.5f;
		// How long a fallen player lies in a world with AutoRevive before it stands up again.
		public float autoReviveDelay = 1f;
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
	// The character each slice is worn from (an index in GlobalReferences.characters, by
	// CharacterSlice.Type), chosen in character select.
	public int[] wornCharacters = new int[(int)CharacterSlice.Type.Count];
	public float amountThroughResurection;
	public BodyPart footThatCausedDeath;
	public Vector3 wasHitByCarAtPoint = new Vector3(-10000, 0, 0);

	private float[] footZ = new float[2];
	private int swingingFoot;
	private static MovementProperties s_defaultMovement = new MovementProperties();

	public bool HasStartedStepping { get; private set; }

	// Halfway between the feet, along the body's z.
	private float midFootZ
	{
		get { return (footZ[0] + footZ[1]) * 0.5f; }
	}

	public Vector3 averageFootPos
	{
		get { return transform.TransformPoint(new Vector3(0, 0, midFootZ)); }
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

	// Puts the player at the spawn point when the scene starts or reloads: one that has stepped is
	// replaced by a fresh one, and a fallen one is left lying there.
	public static BiPed Spawn()
	{
		var biped = Instance;
		if (biped != null && (biped.hasFallenOver || biped.HasStartedStepping))
		{
			if (!biped.hasFallenOver)
			{
				Destroy(biped.gameObject);
			}

			biped = null;
		}

		if (biped == null)
		{
			var prefab = GlobalReferences.Instance.defaultBiPedPrefab;
			biped = prefab != null ? Instantiate(prefab) : new GameObject("BiPed").AddComponent<BiPed>();
		}

		for (int type = 0; type < biped.wornCharacters.Length; type++)
		{
			biped.wornCharacters[type] = Inventory.GetSelectionValueForSliceType(type).Value;
		}

		biped.RebaseWholeBody(Game.Instance.characterSpawnOffset, Quaternion.identity);
		return biped;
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
		else if (hasFallenOver)
		{
			if (Instance == this && World.Instance.AutoRevive && unscaledTimeSinceDeath > props.autoReviveDelay)
			{
				StartRevive();
			}
		}
		else if (Instance == this)
		{
			var game = Game.Instance;

			// Until the first step the player stands on the spawn point, which moves once the
			// checkpoint's crack is found in worlds with growing checkpoints.
			if (!HasStartedStepping)
			{
				RebaseWholeBody(game.characterSpawnOffset, Quaternion.identity);
			}

			if (game.IsInGameplay)
			{
				Step(game, props);
			}
		}

		PlaceParts();
	}

	void Step(Game game, MovementProperties props)
	{
		if (game.IsInputHeld)
		{
			HasStartedStepping = true;
			footZ[swingingFoot] += props.stepSpeed * Time.deltaTime;

			if (hasStretchedToFar(false))
			{
				FallOver(DeathType.Stretch);
			}
		}
		else if (footZ[swingingFoot] > footZ[1 - swingingFoot])
		{
			Plant(game, props);
		}
	}

	// The swinging foot comes down: into an open crack it falls, else it becomes the front foot,
	// every crack it stepped over scores a point, and the distance reached moves on.
	void Plant(Game game, MovementProperties props)
	{
		PlaceParts();
		var ground = game.mainPlayerGround;
		var foot = feet[swingingFoot];
		float from = GroundZ(ground, feet[1 - swingingFoot]), to = GroundZ(ground, foot);

		var crack = ground.CrackOverlapping(to, props.footLength);
		if (crack != null)
		{
			game.yodo1Control.yodo1CurrentCrack = crack;
			FallOver(DeathType.Crack);
			return;
		}

		swingingFoot = 1 - swingingFoot;

		int points = 0;
		for (var passed = ground.ClosestCrackAfterPosition(from); passed != null && passed.maxPos <= to; passed = passed.nextCrack)
		{
			points++;
		}

		// Worlds with growing checkpoints count their distance in cracks (index 1024 is distance 0).
		var world = World.Instance;
		var lastCrack = world.everIncreasingCheckpointSize ? ground.FurthestCrackBeforePosition(to) : null;
		int distance = lastCrack != null ? lastCrack.crackIndex - 1024 : game.GetDistanceForWorldPosition(foot.center.z);

		if (points > 0 && distance >= world.scoreStartDistance)
		{
			Score.Instance.AddStep(points);
			Mission.Instance.OnAction(MissionInfo.ActionType.Score, points);
			game.InstantiateScorePopup(foot.center + Vector3.up * 0.5f, points, points);
		}

		int checkpoint = world.LastCheckpointDistance;
		world.DistanceReached.SetMax(distance);

		if (world.LastCheckpointDistance > checkpoint)
		{
			var inventory = Inventory.Instance;
			inventory.CheckpointsInCurrentWorld.Value++;
			inventory.GamesTotalWhenReachedLastCheckpoint.Value = inventory.Games.Value;

			// The race and the challenge end at their next checkpoint.
			if (world.worldType == WorldType.RaceTrack || world.worldType == WorldType.CheckpointChallenge)
			{
				FallOver(DeathType.ReachedCheckpoint);
			}
		}
	}

	static float GroundZ(Ground ground, BodyPart part)
	{
		return ground.transform.InverseTransformPoint(part.center).z;
	}

	void PlaceParts()
	{
		for (int i = 0; i < 2; i++)
		{
			var p = feet[i].transform.localPosition;
			feet[i].transform.localPosition = new Vector3(p.x, p.y, footZ[i]);
		}

		// A fallen body lies forward along the road, and gets up again through a revive.
		float lying = hasFallenOver ? 1 - amountThroughResurection : 0;
		head.transform.localPosition = Vector3.Lerp(new Vector3(0, 1.6f, midFootZ), new Vector3(0, 0.2f, midFootZ + 1.4f), lying);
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

		var game = Game.Instance;
		if (Instance != this || game == null)
		{
			return;
		}

		game.PlayerDied();

		// Leaving for a menu is no death to announce; otherwise the text is picked anew.
		if (type != DeathType.MenuSwap)
		{
			RandomSoundCollectionHelper.PlayNextSound(game.deathStingers, AudioMixerType.Foley);
			game.youDied.SetActive(false);
			game.youDied.SetActive(true);
		}
	}

	// A run that was finished or left for a menu cannot be revived.
	public bool StartRevive()
	{
		if (!hasFallenOver || isReversingDeath || deathType == DeathType.ReachedCheckpoint || deathType == DeathType.MenuSwap)
		{
			return false;
		}

		// The fatal foot goes back beside the planted one, before the crack.
		footZ[swingingFoot] = footZ[1 - swingingFoot];
		isReversingDeath = true;
		amountThroughResurection = 0;
		numberOfRevives++;
		Inventory.Instance.RevivesUsed.Value++;
		Inventory.Instance.TimeOfLastRevive.SetToNow();
		return true;
	}

	void FinishRevive()
	{
		isReversingDeath = false;
		hasFallenOver = false;
		deathType = DeathType.None;

		if (ActiveDeadInstance == this)
		{
			ActiveDeadInstance = null;
		}

		if (Instance == this)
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
		transform.position = position - rotation * new Vector3(0, 0, midFootZ);
	}

	// Impact sounds: the stand-in has no audio, so there are none to hold back.
	public void DontPlayImpactSoundsForUnscaledTime(float time)
	{
	}
}
