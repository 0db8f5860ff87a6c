using System.Collections.Generic;
using UnityEngine;

// Lays the level's chunks into Game.mainPlayerGround from the base chunk (the last checkpoint's) on,
// and more ahead of the player as the run goes. A chunk is World.chunkLength of distance with one
// crack in each unit, drawn from a seed of the world and the chunk, so it is the same whenever it
// is laid; each checkpoint is a filled line at its distance. Laid chunks persist (the same cracks)
// across reloads of the same world while they are not behind the base; a re-based scene moves
// them with everything else.
public class PersistentLevelChunkPlacer : MonoBehaviour
{
	public int chunksAhead = 2;
	public float filledChance = 0.1f;
	public float coinChance = 0.1f;

	private Dictionary<int, List<Crack>> chunks = new Dictionary<int, List<Crack>>();
	private World laidWorld;
	private int laidFromDistance;
	private int baseChunk;

	// The level is laid once a base chunk has been set.
	public bool allChunksAreLoaded
	{
		get { return laidWorld != null; }
	}

	// liveResurrect (the reset is for a revive) is not used: chunks are kept or dropped the same way.
	public void SetBaseChunkIndex(int chunkIndex, bool liveResurrect)
	{
		var game = Game.Instance;
		var world = World.Instance;
		float shift = laidFromDistance - game.distanceReachedAtStartScene;

		foreach (var chunk in new List<int>(chunks.Keys))
		{
			bool keep = world == laidWorld && chunk >= chunkIndex;
			foreach (var crack in chunks[chunk])
			{
				if (keep)
				{
					crack.minPos += shift;
					crack.maxPos += shift;
				}
				else
				{
					crack.RemoveFromList();
				}
			}

			if (!keep)
			{
				chunks.Remove(chunk);
			}
		}

		laidWorld = world;
		laidFromDistance = game.distanceReachedAtStartScene;
		baseChunk = chunkIndex;
		LayChunksUpTo(chunkIndex + chunksAhead);
	}

	void Update()
	{
		if (laidWorld != null)
		{
			LayChunksUpTo(Game.Instance.GetDistanceForWorldPosition(BiPed.InstancePos.z) / laidWorld.chunkLength + chunksAhead);
		}
	}

	void LayChunksUpTo(int lastChunk)
	{
		var game = Game.Instance;
		var ground = game.mainPlayerGround;

		for (int chunk = baseChunk; chunk <= lastChunk; chunk++)
		{
			if (chunks.ContainsKey(chunk))
			{
				continue;
			}

			var random = new System.Random(chunk * 7919 + (int)laidWorld.worldType);
			var cracks = new List<Crack>();

			for (int distance = chunk * laidWorld.chunkLength; distance < (chunk + 1) * laidWorld.chunkLength; distance++)
			{
				var crack = new Crack();
				bool checkpoint = laidWorld.IsCheckpoint(distance);
				float offset = checkpoint ? 0 : 0.3f + (float)random.NextDouble() * 0.4f;
				float width = checkpoint ? 0.1f : 0.1f + (float)random.NextDouble() * 0.15f;

				crack.minPos = game.GetWorldFromDistance(distance) + offset;
				crack.maxPos = crack.minPos + width;
				crack.isSpeedupCrack = !checkpoint && distance % laidWorld.chunkLength == 0;
				crack.crackType = checkpoint || random.NextDouble() < filledChance ? Crack.CrackType.FILLED : Crack.CrackType.NORMAL;
				crack.laidWithCoin = ground.allowCoins && !checkpoint && !crack.isSpeedupCrack && random.NextDouble() < coinChance;

				ground.AddCrackToListInOrder(crack);
				cracks.Add(crack);
			}

			chunks[chunk] = cracks;
		}
	}

	// Which of the world's gameplay cameras (World.CamPos) a chunk uses: every chunk keeps the first.
	public int GetGameplayCameraIndexForChunk(int chunkIndex)
	{
		return 0;
	}
}
