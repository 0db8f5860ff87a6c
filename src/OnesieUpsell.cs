using UnityEngine;

// An offer stand by the road (GlobalReferences' upsell prefabs): a onesie pack's beside the spawn point, put
// up by ShowOnesieUpsell when a run's level is in, or the moneybags costume's at a checkpoint (CostumeUpsell).
// A stand is up while its product is on sale and not owned. In gameplay it can be tapped as the player comes
// near, until walked past: it opens as the Upsell in-game menu, whose buy button purchases the product.
// State names the offer that menu shows; InAmount is how far it is in (0 to 1).
public class OnesieUpsell : MonoBehaviour
{
	public string productName;
	public InGameUpsellState offer = InGameUpsellState.OnesiePack;
	public GameObject standButton;
	public Transform zoomedInMenu;
	// From the spawn point or the checkpoint it stands at.
	public Vector3 offset = new Vector3(-2, 0, 4);

	static OnesieUpsell s_onesieStand;
	static OnesieUpsell s_opened;

	public static float InAmount { get; private set; }

	public static InGameUpsellState State
	{
		get { return s_opened != null && Game.Instance.inGameMenuState == InGameMenuState.Upsell ? s_opened.offer : InGameUpsellState.None; }
	}

	public bool OnSale
	{
		get { return Inventory.GetProduct(productName) != null && !Inventory.Instance.GetItem(productName).Bool; }
	}

	// The world's own pack (Halloween, holiday), else the onesie pack, else the dog onesie: the first on sale.
	public static void ShowOnesieUpsell()
	{
		TakeDown(s_onesieStand);
		var refs = GlobalReferences.Instance;
		var world = World.Instance.worldType;
		var prefabs = new[] { world == WorldType.Halloween ? refs.halloweenUpsellPrefab : null, world == WorldType.Holiday ? refs.holidayUpsellPrefab : null, refs.onesieUpsellPrefab, refs.onesieDogUpsellPrefab };
		foreach (var prefab in prefabs)
		{
			if (prefab != null && prefab.OnSale)
			{
				s_onesieStand = Place(prefab, Game.Instance.characterSpawnOffsetInChunk);
				return;
			}
		}
	}

	public static OnesieUpsell Place(OnesieUpsell prefab, float z)
	{
		return Instantiate(prefab.gameObject, Vector3.forward * z + prefab.offset, Quaternion.identity).GetComponent<OnesieUpsell>();
	}

	public static void TakeDown(OnesieUpsell stand)
	{
		if (stand == null)
		{
			return;
		}

		if (stand == s_opened && State != InGameUpsellState.None)
		{
			Game.Instance.ExitInGameMenu();
		}

		Destroy(stand.gameObject);
	}

	void OnDestroy()
	{
		if (ReferenceEquals(this, s_opened))
		{
			s_opened = null;
			InAmount = 0;
		}
	}

	// The pack is owned now: its menu goes at once, and so does its stand.
	public static void PurchaseMade()
	{
		TakeDown(s_onesieStand);
	}

	// A reload starts the run again at the spawn point: the stand goes up again there.
	public static void ResetScene(Vector3 offset)
	{
		ShowOnesieUpsell();
	}

	public void Open()
	{
		if (OnSale && standButton.activeSelf)
		{
			s_opened = this;
			Game.Instance.ShowInGameMenu(InGameMenuState.Upsell);
		}
	}

	public void Buy()
	{
		Inventory.Instance.PurchaseProduct(Inventory.GetProduct(productName));
	}

	public void Close()
	{
		Game.Instance.ExitInGameMenu();
	}

	void Update()
	{
		var game = Game.Instance;
		bool shown = s_opened == this && State != InGameUpsellState.None;
		if (shown && !OnSale)
		{
			Close();
			shown = false;
		}

		float ahead = transform.position.z - BiPed.InstancePos.z;
		standButton.SetActive(!shown && OnSale && game.IsInGameplay && !game.HasPlayerDied && ahead > 0 && ahead < 8);
		if (s_opened == this)
		{
			InAmount = Utils.MoveUnilateralTowards(InAmount, shown, Game.unscaledDeltaTime * 2f);
		}

		zoomedInMenu.gameObject.SetActive(s_opened == this && InAmount > 0);
	}
}
