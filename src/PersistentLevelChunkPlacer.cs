using UnityEngine;

// Places the level's chunks from a base chunk on. The chunks here are the scene's own, already in
// place, so they count as loaded once the base is set.
public class PersistentLevelChunkPlacer : MonoBehaviour
{
	public bool allChunksAreLoaded { get; private set; }

	public void SetBaseChunkIndex(int chunkIndex, bool liveResurrect)
	{
		allChunksAreLoaded = true;
	}

	// Which of the world's gameplay cameras (World.CamPos) a chunk uses: every chunk keeps the first.
	public int GetGameplayCameraIndexForChunk(int chunkIndex)
	{
		return 0;
	}
}
