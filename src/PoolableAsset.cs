using UnityEngine;

// Marks a prefab that an AssetPool can hand out and take back.
public class PoolableAsset : MonoBehaviour
{
}
