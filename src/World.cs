using System;
using UnityEngine;

// One playable world: its settings come from the asset Resources/Worlds/<WorldType>.json, its progress
// (distance reached, best scores) is saved per world in Inventory items named "<WorldType>_<Item>".
public class World : ScriptableObject
{
	public enum ScoreType
	{
		STEPS,
		TIMED
	}

	[Serializable]
	public class ReviveRule
	{
		public bool allowRevive = true;
		// A revive is offered only from this score on.
		public int minimumScore;

		// The ad SDK's rule (distance bands, deaths on the same crack) has the last word.
		public bool CanRevive
		{
			get { return allowRevive && Score.effectiveScore >= minimumScore && Game.Instance.yodo1Control.Yodo1ShowReviveVideoRule(); }
		}
	}

	public WorldType worldType;
	public ScoreType scoreType;
	public int chunkLength = 20;
	public int checkpointLength = 100;
	public bool everIncreasingCheckpointSize;
	public int scoreStartDistance;
	public float[] incrementalSpeeds = { 1f };
	public AudioClip[] speedupSounds;
	public ReviveRule reviveRule = new ReviveRule();
	public bool AutoRevive;
	public bool useCheckpointCameras;
	public bool forceTutorialAtStart;
	public float deliveryTruckHeight;
	public float playerCameraTransitionDist = 10f;
	// Gameplay camera position and look-at offset from the character, one entry per camera index.
	public Vector3[] cameraPositions;
	public Vector3[] cameraOffsets;
	// Unlocked once the City world's distance reached gets this far.
	public int unlockDistance;

	static World[] s_worlds;

	// Every world, in WorldType order, so a world's index is its WorldType value.
	public static World[] worlds
	{
		get
		{
			if (s_worlds == null)
			{
				// The real worlds: the WorldType values below RandomWorld.
				var types = Array.FindAll((WorldType[])Enum.GetValues(typeof(WorldType)), t => t < WorldType.RandomWorld);
				s_worlds = new World[types.Length];
				for (int i = 0; i < s_worlds.Length; i++)
				{
					s_worlds[i] = Resources.Load<World>("Worlds/" + (WorldType)i);
				}
			}

			return s_worlds;
		}
	}

	// The selected world: Inventory's SelectedWorldType holds its index.
	public static World Instance
	{
		get { return worlds[Utils.Mod(Inventory.Instance.SelectedWorldType.Value, worlds.Length)]; }
	}

	// The world of that type, else null (RandomWorld and AllWorlds are choices, not worlds).
	public static World GetWorldForType(WorldType type)
	{
		return (int)type < worlds.Length ? worlds[(int)type] : null;
	}

	public static int NumberOfUnlockedWorlds()
	{
		return Array.FindAll(worlds, w => w.IsUnlocked).Length;
	}

	public bool IsUnlocked
	{
		get { return GetWorldForType(WorldType.City).DistanceReached.Value >= unlockDistance; }
	}

	// An unlocked world other than the first that has never been played.
	public bool ShouldShowNewIndicator
	{
		get { return worldType != WorldType.City && IsUnlocked && DistanceReached.Value == 0; }
	}

	InventoryItem Item(string item)
	{
		return Inventory.Instance.GetItem(worldType + "_" + item);
	}

	public InventoryItem DistanceReached { get { return Item("DistanceReached"); } }
	public InventoryItem DistanceReachedBaseValue { get { return DistanceReached; } }
	public InventoryItem BestScore { get { return Item("BestScore"); } }
	public InventoryItem BestScoreWithoutRevive { get { return Item("BestScoreWithoutRevive"); } }
	public InventoryItem CostumeUpsellNextCheckpoint { get { return Item("CostumeUpsellNextCheckpoint"); } }

	// The last checkpoint at or before the distance reached. Checkpoints come every checkpointLength;
	// with everIncreasingCheckpointSize each stretch is checkpointLength longer than the one before
	// (100, 300, 600, ... for 100). Example: 250 reached gives 200, or 100 with growing stretches.
	public int LastCheckpointDistance
	{
		get { return CheckpointAtOrBefore(DistanceReached.Value); }
	}

	public int CheckpointAtOrBefore(int distance)
	{
		if (!everIncreasingCheckpointSize)
		{
			return distance / checkpointLength * checkpointLength;
		}

		int checkpoint = 0;
		for (int size = checkpointLength; checkpoint + size <= distance; size += checkpointLength)
		{
			checkpoint += size;
		}

		return checkpoint;
	}

	public bool IsCheckpoint(int distance)
	{
		return distance >= 0 && CheckpointAtOrBefore(distance) == distance;
	}

	public int LastCheckpointChunk
	{
		get { return LastCheckpointDistance / chunkLength; }
	}

	public Vector3 CamPos(int index)
	{
		return cameraPositions.GetClampedElementOrDefault(index);
	}

	public Vector3 CamOffset(int index)
	{
		return cameraOffsets.GetClampedElementOrDefault(index);
	}

	public void PlaySpeedupSound(int speedIndex, float volume)
	{
		Utils.PlayUI(speedupSounds.GetClampedElementOrDefault(speedIndex), volume);
	}
}
