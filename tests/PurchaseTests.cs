/*
 * Builds the scene with chosen online parameters and a saved free-gift count, then drives the
 * catalogue, purchases, offer stands, free gifts, gift links, the leaderboard, holiday gifts and
 * KTPlay, checking Inventory and the printed log. Boot redirects Console before the scene is built
 * so every print lands in log, and Dispose restores the console, the variable, the clock override
 * and the temporary file.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Purchases (completed only by the test's own ProcessPurchase), the free gift, the holiday menu,
// gift codes, KTPlay and the game service, on the host's scene; what the game prints goes to log.
public class PurchaseTests : IDisposable
{
	/// <summary>
	/// Entry 2 of chineseNewYearData is this end date, which the purchase test moves to end the
	/// holiday.
	/// </summary>
	const string NewYear = "\"chineseNewYearDate\": {\"chineseNewYearDate\": [{\"chineseNewYearActive\": \"on\", \"startDate\": \"2020.1.1\", \"endDate\": \"2099.1.1\"}]}";
	readonly string paramsFile = Path.GetTempFileName();
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter log = new StringWriter();

	// A player past the tutorial, these online parameters, and the scene's first seconds.
	Game Boot(string parameters = "", int giftsOpened = 0)
	{
		File.WriteAllText(paramsFile, "{" + parameters + "}");
		Environment.SetEnvironmentVariable("YODO1_PARAMS", paramsFile);
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("City_DistanceReached", 140);
		// GiftsOpened chooses which free gift comes next; the free-gift test starts at 1.
		PlayerPrefs.SetInt("GiftsOpened", giftsOpened);
		var game = Scene.Build();
		Commands.Run("frames 200");
		return game;
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		Environment.SetEnvironmentVariable("YODO1_PARAMS", null);
		UnbiasedTime.overrideTime = default;
		File.Delete(paramsFile);
	}

	static void Buy(string productId)
	{
		// Complete means Unity IAP treats the purchase as finished rather than pending.
		Assert.Equal(PurchaseProcessingResult.Complete, Inventory.Instance.ProcessPurchase(new PurchaseEventArgs(Inventory.GetProduct(productId))));
	}

	static bool SliceUnlocked(string character, CharacterSlice.Type slice)
	{
		var cprops = GlobalReferences.Instance.characters.First(c => c.baseProductName == character);
		// A slice counts as unlocked only when its saved value is -1.
		return cprops.GetPropertiesForSliceType(slice).unlockedValue.Value == -1;
	}

	[Fact]
	public void TheCatalogueListsEveryProductOnSale()
	{
		Boot();
		Assert.Equal(ProductType.Consumable, Inventory.GetProduct("currency.coinpack.500").definition.type);
		var pack = Inventory.GetProduct("packs.onesie.dog").definition;
		// Store ids are the product ids with steppypants. in front; the cny presents are listed
		// under their full id.
		Assert.Equal((ProductType.NonConsumable, "steppypants.packs.onesie.dog"), (pack.type, pack.storeSpecificId));
		Assert.Equal("steppypants.character.pirate.legshead", Inventory.GetProduct("character.pirate.legshead").definition.storeSpecificId);
		Assert.NotNull(Inventory.GetProduct("character.moneybags"));
		Assert.NotNull(Inventory.GetProduct("steppypants.cny.presents.small"));
		// A character not on sale has no product, so GetProduct gives null.
		Assert.Null(Inventory.GetProduct("character.walker"));
		Assert.Equal("USD", Inventory.Instance.CurrencyCode);
	}

	[Fact]
	public void APurchaseTriedInTheGameFailsAndGrantsNothing()
	{
		Boot();
		bool paid = false;
		Inventory.Instance.PurchaseProduct(Inventory.GetProduct("currency.coinpack.500"), () => paid = true);
		Commands.Run("press HolidayMenu.BuyAllItems");
		Commands.Run("frames 1");
		// Neither the purchase started in game nor the holiday menu's BuyAllItems completes: no
		// callback, the purchasing flag cleared, no purchase time set.
		Assert.False(paid || Inventory.Instance.isPerformingPurchase || Inventory.Instance.Yodo1HolidayUnlocked.Bool);
		Assert.Equal(0, Inventory.Instance.Coins.Value);
		Assert.False(Inventory.Instance.TimeOfLastPurchase.HasBeenSet);
	}

	[Fact]
	public void EachCompletedPurchaseGrantsWhatItSells()
	{
		var game = Boot(NewYear);
		var inventory = Inventory.Instance;

		Buy("currency.coinpack.500");
		Assert.Equal(500, inventory.Coins.Value);
		Assert.True(game.thisGame.purchaseSuccessful && inventory.TimeOfLastPurchase.HasBeenSet);

		Buy("character.pirate.legshead");
		Assert.Equal(new[] { true, false, true }, new[] { CharacterSlice.Type.Legs, CharacterSlice.Type.Body, CharacterSlice.Type.Head }.Select(s => SliceUnlocked("character.pirate", s)));

		Buy("packs.onesie.dog");
		Assert.True(inventory.GetItem("packs.onesie.dog").Bool);

		// Bought mid-run, the moneybags put coin bags on every other crack ahead.
		Buy("character.moneybags");
		Assert.True(Game.CoinDoublerOwned);
		var crack = game.mainPlayerGround.ClosestCrackAfterPosition(-0.01f);
		// Walks seven cracks along nextCrack from the first one ahead of the start; with a bag on
		// every other crack, seven is enough to meet one.
		Assert.Contains(true, Enumerable.Range(0, 7).Select(i => { bool bag = crack.isCoinBag; crack = crack.nextCrack; return bag; }));

		// The presents unlock the holiday menu's gifts during the new year, the god of wealth after it.
		Buy("steppypants.cny.presents.large");
		Assert.True(inventory.Yodo1HolidayUnlocked.Bool);
		Assert.False(SliceUnlocked("character.godofwealth", CharacterSlice.Type.Head));
		// Moving the end ends the new year, after which presents unlock the god of wealth instead
		// of the holiday gifts.
		game.yodo1Control.chineseNewYearData[2] = "2020.1.2";
		Buy("steppypants.cny.presents.small");
		Assert.True(SliceUnlocked("character.godofwealth", CharacterSlice.Type.Head));

		// Any other product runs the purchase's own callback, once; the purchase under way has its
		// receipt's json and signature validated, unless the signature is empty.
		int calls = 0;
		var starterPack = StarterPack("c2ln");
		inventory.PurchaseProduct(starterPack, () => calls++);
		// The callback waits for ProcessPurchase and runs on the first call only; a second
		// completion of the same product does not repeat it.
		Assert.Equal(0, calls);
		inventory.ProcessPurchase(new PurchaseEventArgs(starterPack));
		inventory.ProcessPurchase(new PurchaseEventArgs(starterPack));
		Assert.Equal(1, calls);
		// Validation prints the placeholder public key, the receipt's signature and json, then the
		// price and currency from the product metadata.
		Assert.Contains("validateInAppPurchase_GooglePlay YOUR_GOOGLE_PLAY_PUBLIC_KEY, c2ln, {\"orderId\":\"GPA.1\"}, 0.99, USD", log.ToString());
		// Clearing the log lets the next check see only the unsigned purchase.
		log.GetStringBuilder().Clear();
		var unsigned = StarterPack("");
		inventory.PurchaseProduct(unsigned);
		inventory.ProcessPurchase(new PurchaseEventArgs(unsigned));
		Assert.DoesNotContain("validateInAppPurchase", log.ToString());
	}

	// A product bought on Google Play: Unity IAP's receipt, whose Payload holds the purchase's json and signature.
	static Product StarterPack(string signature)
	{
		// The receipt is JSON whose Payload is itself a JSON string, so the payload is serialised
		// first and nested as text.
		string payload = JsonSerializer.Serialize(new { json = "{\"orderId\":\"GPA.1\"}", signature });
		return new Product(new ProductDefinition("starterpack", "starterpack", ProductType.Consumable), new ProductMetadata("$0.99", "starterpack", "", "USD", 0.99m),
			JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "GPA.1", Payload = payload }));
	}

	[Fact]
	public void OfferStandsStandWhileTheirProductIsOnSale()
	{
		var game = Boot();
		var stands = UnityEngine.Object.FindObjectsOfType<OnesieUpsell>();
		var onesie = stands.Single(s => s.offer == InGameUpsellState.OnesiePack);
		Assert.Contains(stands, s => s.offer == InGameUpsellState.Moneybags);
		Assert.Equal(200, Inventory.Instance.CostumeUpsellNextCheckpoint.Value);

		onesie.standButton.GetComponent<MeshButton>().onClick.Invoke();
		Commands.Run("frames 60");
		// Tapping the stand zooms in fully (InAmount 1) and hides the world switch; Buy then opens
		// the upsell menu.
		Assert.Equal((InGameUpsellState.OnesiePack, 1f), (OnesieUpsell.State, OnesieUpsell.InAmount));
		Assert.False(MainButtons.WorldSwitchShouldBeVisible());
		onesie.zoomedInMenu.Find("Buy").GetComponent<MeshButton>().onClick.Invoke();
		Assert.Equal(InGameMenuState.Upsell, game.inGameMenuState);

		Buy("packs.onesie.dog");
		Commands.Run("frames 1");
		Assert.Equal((InGameMenuState.None, 0f), (game.inGameMenuState, OnesieUpsell.InAmount));
		// Unity's overloaded == is true for a destroyed object, so this checks the stand removed
		// itself once its product was owned.
		Assert.True(onesie == null);
	}

	[Fact]
	public void AFreeGiftDeliversItsCoinsThenWaitsForTheNextGiftTime()
	{
		var game = Boot("", giftsOpened: 1);
		var inventory = Inventory.Instance;
		EndARun();
		Assert.True(game.mainButtons.CanPressEndGameButton);

		Commands.Run("press MainButtons.OpenFreeGift");
		Commands.Run("frames 120");
		// The truck takes more than 120 frames: the 100 coins arrive only by 240.
		Assert.Equal(0, inventory.Coins.Value);
		Commands.Run("frames 120");
		Assert.Equal(100, inventory.Coins.Value);
		Assert.Equal(2, inventory.GiftsOpened.Value);
		// The second gift time is 20 minutes, long enough to offer a reminder.
		Assert.InRange(inventory.TimeOfNextFreeGift.TimeUntil.TotalMinutes, 19.9, 20);
		Assert.True(game.mainButtons.shouldShowSetReminderMenu);

		Commands.Run("press MainButtons.OpenFreeGift");
		Commands.Run("frames 300");
		// Pressed again before the next gift time, the gift delivers nothing and the count stays
		// 2.
		Assert.Equal(100, inventory.Coins.Value);
		Assert.Equal(2, inventory.GiftsOpened.Value);

		// A gift time beyond seven hours (the clock was turned back) comes down to seven.
		inventory.TimeOfNextFreeGift.TimeUntil = TimeSpan.FromHours(30);
		// Reading CanOpenNextFreeGift brings a wait over seven hours down to seven.
		Assert.False(Inventory.CanOpenNextFreeGift);
		Assert.InRange(inventory.TimeOfNextFreeGift.TimeUntil.TotalHours, 6.99, 7);
	}

	static string GiftCode(string json)
	{
		using var aes = Aes.Create();
		aes.Key = new byte[16];
		aes.IV = new byte[16];
		byte[] plain = Encoding.UTF8.GetBytes(json);
		return "steppypants://" + Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
	}

	[Fact]
	public void AGiftCodeForThisPlayerGrantsItsItemsOnce()
	{
		Boot();
		string id = Inventory.Instance.UserID;
		string code = GiftCode("{\"userid\": \"" + id + "\", \"uniqueGift\": \"gift-7\", \"Coins\": 300, \"badge.star\": 1}");
		// The same code twice grants once, its uniqueGift being remembered, and a code for another
		// userid grants nothing, so coins end at 300.
		foreach (string url in new[] { code, code, GiftCode("{\"userid\": \"Z9Z9Z9Z9\", \"uniqueGift\": \"gift-8\", \"Coins\": 300}") })
		{
			// The phone's link handler leaves the address, then the game comes back.
			PlayerPrefs.SetString("url", url);
			// OnApplicationPause(false) is the resume message after which the game reads and
			// deletes the url key.
			Engine.SendMessageToAll("OnApplicationPause", false);
			Commands.Run("frames 20");
			Assert.False(PlayerPrefs.HasKey("url"));
		}

		Assert.Equal(300, Inventory.Instance.Coins.Value);
		Assert.True(Inventory.Instance.GetItem("badge.star").Bool);
	}

	// A run that ends at once (the leg stretched too far), then the game-over menu.
	static void EndARun()
	{
		Commands.Run("hold");
		Commands.Run("frames 200");
		Commands.Run("release");
		Commands.Run("frames 400");
	}

	[Fact]
	public void ARunsScoreAndDistanceGoToTheGameServiceWhoseBoardShows()
	{
		Boot();
		EndARun();
		Commands.Run("tap Leaderboard");
		// The run scored 0, and the distance reported is the saved 140, since a run that ends at
		// once goes no further.
		Assert.Contains("Social: ReportScore leaderboard.scores 0", log.ToString());
		Assert.Contains("Social: ReportScore leaderboard.distancereached 140", log.ToString());
		Assert.Contains("Social: ShowLeaderboardUI", log.ToString());
	}

	[Fact]
	public void HolidayGiftsOpenInOrderOneADay()
	{
		// 22:30 puts midnight ninety minutes away, so the two-hour step below crosses it.
		UnbiasedTime.overrideTime = new DateTime(2031, 1, 20, 22, 30, 0);
		var game = Boot(NewYear);
		var inventory = Inventory.Instance;
		Assert.True(game.mainButtons.holidayMenu.IsActionable());
		EndARun();
		Commands.Run("press Game.set_IsInHolidayMenu true");
		Commands.Run("frames 60");
		Commands.Run("press HolidayMenu.GiveGift 1");
		// Gifts open in order: gift 1 is refused while gift 0 is unopened.
		Assert.Equal(0, inventory.Yodo1HolidayGiftsOpened.Value);

		// The first is a prize machine launch; the next waits for midnight.
		Commands.Run("press HolidayMenu.GiveGift 0");
		Assert.True(game.launcherMachine.hasStartedLaunch);
		Assert.Equal(new DateTime(2031, 1, 21), inventory.Yodo1TimeOfNextHolidayGift.Value);
		Commands.Run("press HolidayMenu.GiveGift 1");
		// Before midnight gift 1 is refused again, so the count stays 1.
		Assert.Equal(1, inventory.Yodo1HolidayGiftsOpened.Value);

		// The next day's gift is coins, brought by the delivery truck.
		UnbiasedTime.overrideTime = UnbiasedTime.overrideTime.AddHours(2);
		Commands.Run("press Game.set_IsInLauncherSelect false");
		Commands.Run("frames 300");
		EndARun();
		Commands.Run("press Game.set_IsInHolidayMenu true");
		Commands.Run("frames 60");
		Commands.Run("press HolidayMenu.GiveGift 1");
		Assert.Equal(3, inventory.Yodo1HolidayGiftsOpened.Value);
		Commands.Run("frames 300");
		// The truck's coins come in tens, between 50 and 140.
		Assert.InRange(inventory.Coins.Value, 50, 140);
		Assert.Equal(0, inventory.Coins.Value % 10);
	}

	[Fact]
	public void KTPlayShowsWhenEnabledAndGrantsRewardsByKind()
	{
		Boot("\"KTPlayEnable\": \"on\"");
		Commands.Run("tap WorldSwitch");
		Commands.Run("frames 60");
		Commands.Run("tap KTPlayButton(Clone)");
		Assert.Contains("[KTPlay] Show", log.ToString());

		// One reward of each kind: coins by amount, a badge by item, an unknown badge that grants
		// nothing, a pack and a character slice by store id.
		foreach (string reward in new[] { "coin 50", "badge.star 1", "badge.unknown 1", "steppypants.packs.onesie.dog 1", "steppypants.character.pirate.body 1" })
		{
			Commands.Run("ktplay-reward " + reward);
		}

		Commands.Run("frames 120");
		var inventory = Inventory.Instance;
		Assert.Equal(50, inventory.Coins.Value);
		Assert.True(inventory.GetItem("badge.star").Bool);
		Assert.False(inventory.GetItem("badge.unknown").Bool);
		Assert.True(inventory.GetItem("packs.onesie.dog").Bool);
		Assert.True(SliceUnlocked("character.pirate", CharacterSlice.Type.Body));
		Assert.False(SliceUnlocked("character.pirate", CharacterSlice.Type.Head));
	}

	[Theory]
	[InlineData("go_store", MenuState.CharacterSelect)]
	[InlineData("go_map", MenuState.WorldSelect)]
	[InlineData("go_gacha", MenuState.LauncherSelect)]
	[InlineData("go_chinesenewyear", MenuState.HolidayMenu)]
	[InlineData("go_elsewhere", MenuState.Gameplay)]
	public void KTPlayDeepLinksOpenTheirMenu(string link, MenuState menu)
	{
		var game = Boot(NewYear);
		// The KTPlay object starts hidden; a link alone opens the matching menu, and an unknown
		// link stays in gameplay.
		Assert.False(game.yodo1KTPlaySDKManager.ktplayObj.activeSelf);
		Commands.Run("ktplay-link " + link);
		Commands.Run("frames 60");
		Assert.Equal(menu, game.menuState);
	}
}
