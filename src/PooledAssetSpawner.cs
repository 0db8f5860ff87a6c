using UnityEngine;

// Spawns pooled assets (such as cars) in the level.
public class PooledAssetSpawner : MonoBehaviour
{
}
