using UnityEngine;

// Puts the moneybags costume's offer stand (GlobalReferences.costumeUpsellPrefab, an OnesieUpsell) up by the
// road at the checkpoint the world's Inventory.CostumeUpsellNextCheckpoint holds (a distance), while the
// costume is on sale and not owned. Once a run has got that far, it moves on to the first checkpoint past the
// distance reached. Bought there, mid-run, the coin bags come on the next cracks (Inventory.ProcessPurchase).
public static class CostumeUpsell
{
	static OnesieUpsell s_stand;

	public static void ResetScene(Vector3 moveBy, bool isSceneReload = true)
	{
		OnesieUpsell.TakeDown(s_stand);
		var prefab = GlobalReferences.Instance.costumeUpsellPrefab;
		if (prefab == null || !prefab.GetComponent<OnesieUpsell>().OnSale)
		{
			return;
		}

		var world = World.Instance;
		var next = Inventory.Instance.CostumeUpsellNextCheckpoint;
		if (next.Value <= world.DistanceReached.Value)
		{
			int distance = world.DistanceReached.Value + 1;
			while (!world.IsCheckpoint(distance))
			{
				distance++;
			}

			next.Value = distance;
		}

		s_stand = OnesieUpsell.Place(prefab.GetComponent<OnesieUpsell>(), Game.Instance.GetWorldPositionForDistanceReached(next.Value));
	}
}
