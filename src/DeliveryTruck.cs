/*
 * Drives the delivery crate shown on the main menu. OnEnable puts the crate and its parts back at
 * the menu look-at point, shows the sleigh or the truck for the world type, and clears cars and a
 * dead body that is in the way. ExplodeCrate and AwardCoins are called from outside to burst the
 * crate and pay out its coins. Update then watches the camera pull back, and StopDeepLink reports
 * true until that has finished.
 */
using UnityEngine;

public class DeliveryTruck : MonoBehaviour
{
	public float explosionForce = 3f;
	public float explosionForceTop = 10f;
	public float explosionRadius = 2f;
	public float explosionTopBackPush = 0.5f;

	public Transform explosionPos;
	public Transform coinSpawnPos;
	public FontRenderer coinsEarnedText;
	public int overrideCoinAmount;

	/// <summary>
	/// Set to -1 to mean no coins awarded yet. Update only starts watching for the zoom-out once
	/// AwardCoins stores Time.time here.
	/// </summary>
	private float awardedCoinsAtTime = -1f;


	private bool hasAttemptedRegisterForNotifications;

	public Transform noPlayerBounds;
	public float shadowDistanceWhenZoomedIn = 0f;

	public float zoomedInAmount
	{
		get
		{
			if (isActiveAndEnabled && !hasZoomedOutCompletely)
			{
				// Gives 0 at the pre-game camera x and 1 at x = 4, clamped between them. For
				// example, a pre-game x of 0 and a camera x of 2 gives 0.5.
				return Mathf.InverseLerp(Game.Instance.preGameCameraPosition.x, 4f, MainCamera.InstancePos.x);	// Hardcoded 4
			}
			else
			{
				return 0f;
			}
		}
	}

	public bool StopDeepLink
	{
		get
		{
			return isActiveAndEnabled && !hasZoomedOutCompletely;
		}
	}

	public GameObject Truck;
	public GameObject Sleigh;

	private bool hasZoomedOutCompletely = false;

	public RandomSoundCollection crateCollisionSounds;

	private void Update()
	{
		RandomSoundCollectionHelper.PreloadNextClip(crateCollisionSounds);

		// A one-way latch. After coins are awarded, it is set once the menu leaves InGame or the
		// zoom drops under 0.001. Only OnDisable or OnEnable clear it again.
		if (!hasZoomedOutCompletely && awardedCoinsAtTime >= 0f)
		{
			if (Game.Instance.menuState != MenuState.InGame
				|| zoomedInAmount < 0.001f)
			{
				hasZoomedOutCompletely = true;
			}
		}
	}

	private void OnDisable()
	{
		hasZoomedOutCompletely = false;
	}

	private void OnEnable()
	{
		transform.position = Vector3.forward * Game.Instance.mainMenuCameraLookat.z + Vector3.up * World.Instance.deliveryTruckHeight;
		hasZoomedOutCompletely = false;
		awardedCoinsAtTime = -1f;

		// Makes every crate piece kinematic and snaps it back to its parent, undoing any earlier
		// ExplodeCrate.
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
		foreach (Rigidbody rb in rigidbodies)
		{
			rb.isKinematic = true;
			rb.transform.localPosition = Vector3.zero;
			rb.transform.localRotation = Quaternion.identity;
		}

		if (coinsEarnedText != null)
		{
			int coins = (overrideCoinAmount > 0 ? overrideCoinAmount : Inventory.Instance.CoinsToAwardNextGift.Value);
			// The label shows the doubled amount when the coin doubler is owned. For example, 50
			// coins shows 100.
			coinsEarnedText.numberToInsert = coins * (Game.CoinDoublerOwned ? 2 : 1);
		}

		Car.RemoveAllCars();

		if (BiPed.ActiveDeadInstance != null)
		{
			BiPed.ActiveDeadInstance.DontPlayImpactSoundsForUnscaledTime(2f);

			// CheckBox takes half extents, so the bounds object's scale is its full box size. If a
			// corpse overlaps it, the whole body is moved 15 units beyond the look-at point.
			if (Physics.CheckBox(this.noPlayerBounds.position, this.noPlayerBounds.localScale * 0.5f, Quaternion.identity, Layers.PlayerCorpse.Mask))
			{
				BiPed.ActiveDeadInstance.RebaseWholeBody(Vector3.forward * (Game.Instance.mainMenuCameraLookat.z + 15f) + Vector3.up * 0.5f, 
                    Quaternion.Euler(-90f, 90f, -90f));
			}
		}

		Sleigh.SetActive(World.Instance.worldType == WorldType.Holiday);
		Truck.SetActive(World.Instance.worldType != WorldType.Holiday);
	}

	public void ExplodeCrate()
	{
		Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();

		foreach (Rigidbody rb in rigidbodies)
		{
			rb.isKinematic = false;

			// Pieces whose name contains "Top" get the stronger force and an extra leftward
			// impulse.
			bool amTop = rb.name.Contains("Top");

			rb.AddExplosionForce(amTop ? explosionForceTop : explosionForce, explosionPos.position, explosionRadius);

			if (amTop)
			{
				rb.AddForce(Vector3.left * explosionTopBackPush, ForceMode.Impulse);
			}
		}
	}

	public void AwardCoins()
	{
		if (overrideCoinAmount > 0)
		{
			Game.Instance.AddCollectedCoins(
				(Game.CoinDoublerOwned ? 2 : 1),
				coinSpawnPos.position,
				Quaternion.identity,
				Coin.Destination.CoinCounter_MainMenu,
				overrideCoinAmount,
				1.5f / overrideCoinAmount,
				false,
				false);

			Inventory.Instance.GiftsOpened.Value++;

			awardedCoinsAtTime = Time.time;

			// Clearing the override makes the next call fall through to the free-gift branch.
			overrideCoinAmount = 0;
		}
		else if (Inventory.CanOpenNextFreeGift)
		{
			Inventory inventory = Inventory.Instance;

			// Read before GiftsOpened is incremented below, so the gift-time lookup uses the count
			// of gifts opened before this one.
			int giftIndex = inventory.GiftsOpened;
			int coinsToAward = inventory.CoinsToAwardNextGift;

			int[] giftCoins = new int[]
				{
					100,
					120,
					90, 90,
					80, 80,
					60, 60, 60,
					50, 50,
				};

			// When the double-ad button is offered, no coins are added here. The amount is handed
			// to the ad manager instead, but the gift still counts as opened and the timer still
			// restarts.
			if(Yodo1AdManager.instance.isShowFreeGiftDoubleAdButton())
			{
				Yodo1AdManager.instance.isShowFreeGiftAdButton = true;
				Yodo1AdManager.instance.currentFreeGiftCoin = coinsToAward;
			}
			else
			{

				Game.Instance.AddCollectedCoins(
					(Game.CoinDoublerOwned ? 2 : 1),
					coinSpawnPos.position,
					Quaternion.identity,
					Coin.Destination.CoinCounter_MainMenu,
					coinsToAward,
					1.5f / coinsToAward,
					false,
					false);
			}

			inventory.GiftsOpened.Value++;

			awardedCoinsAtTime = Time.time;

			// Min clamps the index to the last entry. With five times and giftIndex 8, index 4 is
			// used.
			inventory.TimeOfNextFreeGift.TimeUntil = Yodo1AdManager.instance.giftTimes[Mathf.Min(Yodo1AdManager.instance.giftTimes.Length-1, giftIndex)];
			// Repeated values weight the random pick. For example, 60 comes up with chance 3/11.
			inventory.CoinsToAwardNextGift.Value = Utils.RandomElement(giftCoins);
			inventory.FreeGiftSeenCountSinceAvaiable.Value = 0;

			if (!inventory.HasRegisteredForNotifications.Bool)
			{
				// The reminder prompt is offered at most once, and only when the next gift is more
				// than 3 minutes away.
				if (inventory.TimeOfNextFreeGift.TimeUntil.TotalMinutes > 3.0)
				{
					Game.Instance.mainButtons.shouldShowSetReminderMenu = true;
					inventory.HasRegisteredForNotifications.Bool = true;
				}
			}
		}
	}
}
