using System.Collections.Generic;
using UnityEngine;

// One pool per poolable asset: hands out an inactive instance made earlier, else a new copy of
// the asset.
public class AssetPool
{
	private static List<AssetPool> s_pools = new List<AssetPool>();

	private PoolableAsset asset;
	private List<PoolableAsset> instances = new List<PoolableAsset>();

	public static AssetPool GetOrCreateAssetPoolForAsset(PoolableAsset asset)
	{
		foreach (var pool in s_pools)
		{
			if (pool.asset == asset)
			{
				return pool;
			}
		}

		var newPool = new AssetPool();
		newPool.asset = asset;
		s_pools.Add(newPool);
		return newPool;
	}

	public PoolableAsset InstantiateNewPoolableAsset()
	{
		instances.RemoveAll(i => i == null);

		foreach (var instance in instances)
		{
			if (!instance.gameObject.activeSelf)
			{
				instance.gameObject.SetActive(true);
				return instance;
			}
		}

		// Without an asset the pool still hands out a bare object, so callers can place it.
		var created = asset != null ? Object.Instantiate(asset) : new GameObject("PoolableAsset").AddComponent<PoolableAsset>();
		instances.Add(created);
		return created;
	}
}
