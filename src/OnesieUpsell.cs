using UnityEngine;

// An offer stand for onesie packs placed in the level. The store here sells nothing, so none is
// shown and InAmount (how far one is on screen, 0 to 1) stays 0.
public class OnesieUpsell : MonoBehaviour
{
	public static float InAmount { get; private set; }

	public static void ShowOnesieUpsell()
	{
	}

	public static void PurchaseMade()
	{
		InAmount = 0;
	}

	public static void ResetScene(Vector3 offset)
	{
	}
}
