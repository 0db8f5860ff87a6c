using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Ads, online parameters and analytics through the Yodo1 stand-in, on the host's scene.
public class AdTests : IDisposable
{
	/// <summary>
	/// Switches on all six video slots; freegift, the last key, is the last entry of
	/// yodo1VideoData, as the parameters test shows.
	/// </summary>
	const string AllVideoSlotsOn = "\"videoData\": {\"videoData\": [{\"gachaSelectworld\": \"on\", \"gachaEndGame\": \"on\", \"gacha\": \"on\", \"gachaRetry\": \"on\", \"mission\": \"on\", \"freegift\": \"on\"}]}";
	readonly string paramsFile = Path.GetTempFileName();

	// A saved game past the tutorial, these online parameters, and the scene's first second.
	Game Boot(string parameters)
	{
		// The braces make the fragments one JSON object; an empty string gives {}, so every
		// parameter keeps its default.
		File.WriteAllText(paramsFile, "{" + parameters + "}");
		Environment.SetEnvironmentVariable("YODO1_PARAMS", paramsFile);
		// Clears every saved key so tests share no progress, then saves only the City distance of
		// 40.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("City_DistanceReached", 40);
		var game = Scene.Build();
		Commands.Run("frames 60");
		return game;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("YODO1_PARAMS", null);
		// Undoes the two-hour jump the free-spin test makes, so it cannot leak into later tests.
		UnbiasedTime.overrideTime = default;
		File.Delete(paramsFile);
	}

	static string Logged(Action action)
	{
		var stdout = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		// Restoring in finally puts the real console back even when an assertion inside action
		// throws.
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(stdout);
		}

		return log.ToString();
	}

	[Fact]
	public void FreeSpinVideoLaunchesThePrizeMachineOnceThenWaitsItsHours()
	{
		// gachaAdButtonTime counts hours: after the free spin the countdown starts at 01:59 and
		// clears once the clock is two hours on.
		var game = Boot(AllVideoSlotsOn + ", \"gachaAdButtonTime\": \"2\"");
		var inventory = Inventory.Instance;
		Commands.Run("press MainButtons.WinAPrizeButtonPressed");
		var button = game.rootTransform.Find("LauncherMachine/LauncherBackCanvas/CanvasSafeArea/BottomButtons/GachaAdButton(Clone)").GetComponent<MeshButton>();
		Assert.True(button.gameObject.activeSelf && button.interactable);

		Commands.Run("frames 30");
		button.onClick.Invoke();
		// The video's reward is the launch itself, which starts at once and costs no coins, so
		// Coins stays 0.
		Assert.True(game.launcherMachine.hasStartedLaunch);
		Commands.Run("frames 300");
		Assert.Equal(1, inventory.CharacterUnlockCount.Value);
		Assert.Equal(1, inventory.AdsWatched.Value);
		Assert.Equal(0, inventory.Coins.Value);

		Commands.Run("press MainButtons.WinAPrizeButtonPressed");
		Commands.Run("frames 1");
		var countdown = button.transform.Find("gachaTime").GetComponent<FontRenderer>();
		Assert.False(button.interactable);
		Assert.StartsWith("01:59:", countdown.text);
		// Moving UnbiasedTime two hours ahead ends the wait without waiting in real time.
		UnbiasedTime.overrideTime = DateTime.Now.AddHours(2);
		Commands.Run("frames 1");
		Assert.False(countdown.gameObject.activeSelf);
		Commands.Run("press MainButtons.WinAPrizeButtonPressed");
		Assert.True(button.interactable);
	}

	[Fact]
	public void WorldSelectOffersThePrizeMachineWithTheFreeSpinReady()
	{
		var game = Boot(AllVideoSlotsOn);
		Commands.Run("press MainButtons.ModeSelectButtonPressed");
		var button = game.rootTransform.Find("WorldSelectMenu/WorldSelectCanvas/CanvasSafeArea/BottomOffset/Buttons/GachaAdButtonMenu(Clone)").GetComponent<MeshButton>();
		Assert.True(button.flashInvertColours);

		button.onClick.Invoke();
		Assert.Equal(MenuState.LauncherSelect, game.menuState);
	}

	[Fact]
	public void RetryVideoLaunchesAgainAndIsOfferedOnceALaunch()
	{
		var game = Boot(AllVideoSlotsOn);
		var retry = game.rootTransform.Find("LauncherMachine/LauncherDoneCanvas/SafeAreaSizer/CapsuleRewardInfo/GachaAdButtonRetry(Clone)").gameObject;
		Commands.Run("press MainButtons.WinAPrizeButtonPressed");
		Commands.Run("frames 30");
		// LaunchWithoutSpin launches with no video; the retry offer appears only once the launch
		// has played, not while it runs.
		Commands.Run("press CharacterLauncherMachine.LaunchWithoutSpin");
		Assert.False(retry.activeSelf);
		Commands.Run("frames 120");
		Assert.True(retry.activeSelf);

		// The retry video hides the offer and launches again, so unlocks reach 2, and the offer is
		// not shown again after that launch.
		Commands.Run("press Yodo1AdManager.showVideo ADPOSITION_GACHA_RETRY");
		Assert.False(retry.activeSelf);
		Commands.Run("frames 300");
		Assert.False(retry.activeSelf);
		Assert.Equal(2, Inventory.Instance.CharacterUnlockCount.Value);
	}

	[Fact]
	public void FreeGiftDoubleVideoPaysTwiceTheGift()
	{
		Boot(AllVideoSlotsOn);
		var inventory = Inventory.Instance;
		int gift = inventory.CoinsToAwardNextGift.Value;
		Commands.Run("press DeliveryTruck.AwardCoins");
		// Right after AwardCoins no coins have arrived; the doubling video then pays twice the
		// amount read beforehand.
		Assert.Equal(0, inventory.Coins.Value);

		Commands.Run("press Yodo1AdManager.showVideo ADPOSITION_FREEGIFT");
		Assert.Equal(2 * gift, inventory.Coins.Value);
	}

	[Fact]
	public void MissionVideoDoublesTheStandsReward()
	{
		Boot(AllVideoSlotsOn);
		var stand = MissionStand.ActiveInstance;
		int reward = stand.rewardText.numberToInsert;
		Commands.Run("press MissionStand.Open");
		var button = stand.zoomedInMenu.Find("MissionAdButton(Clone)").gameObject;
		Assert.True(button.activeSelf);

		button.GetComponent<MeshButton>().onClick.Invoke();
		Assert.Equal(2 * reward, stand.rewardText.numberToInsert);
		Assert.False(button.activeSelf);
		Assert.Equal(1, Inventory.Instance.AdsWatched.Value);
		// Reopening the stand shows no second video offer.
		Commands.Run("press MissionStand.Open");
		Assert.False(button.activeSelf);
	}

	[Fact]
	public void CoinVideoAtTheEndOfARunPaysItsCoins()
	{
		Boot("");
		// Holding for 200 frames stretches the leg too far and ends the run; the coin video needs
		// no video slot, as the parameters here are empty.
		Commands.Run("hold");
		Commands.Run("frames 200");
		Commands.Run("release");
		Commands.Run("frames 300");
		Commands.Run("press MainButtons.WatchAd");
		Commands.Run("frames 200");
		Assert.Equal(MainButtons.coinsEarnedFromNextAd, Inventory.Instance.Coins.Value);
		Assert.Equal(1, Inventory.Instance.AdsWatched.Value);
	}

	[Fact]
	public void InterstitialGatesAreCheckedInOrder()
	{
		var game = Boot("");
		var data = game.yodo1Control.yodo1InterstitialData;
		var inventory = Inventory.Instance;
		inventory.MoneybagsOwned.Value = 1;
		inventory.TimeOfLastAdWatch.SetToNow();
		inventory.TimeOfLastInterstitial.SetToNow();
		// Each call also asserts the answer is still no, and returns what CanShowInterstitial
		// printed, which names the gate that failed.
		Func<string> failedGate = () => Logged(() => Assert.False(game.adPrefs.CanShowInterstitial()));

		// Zeroing one threshold at a time exposes the next gate, giving the order: game start
		// (data[0]), moneybags, distance (data[1]), last rewarded ad (data[2]), last ad (data[3]).
		Assert.Contains("Too soon to game start", failedGate());
		data[0] = 0;
		Assert.Contains("Moneybags owned", failedGate());
		inventory.MoneybagsOwned.Value = 0;
		Assert.Contains("Hasn't walked far enough", failedGate());
		// 40 is the City distance Boot saves, enough to pass this gate.
		data[1] = 40;
		Assert.Contains("Too soon to last rewarded ad", failedGate());
		data[2] = 0;
		Assert.Contains("Too soon to last ad", failedGate());
		data[3] = 0;
		Assert.True(game.adPrefs.CanShowInterstitial());
	}

	[Fact]
	public void ReviveIsOfferedPastTheBestScoresBandOrOnTheThirdDeathOnOneCrack()
	{
		var game = Boot("");
		var rule = World.Instance.reviveRule;
		BiPed.Instance.deathType = BiPed.DeathType.Stretch;
		// Worked bands for a stretch death: with no best score a revive needs 10 points, with 60
		// it needs 20, with 150 it needs 30; one point short is refused.
		foreach (var (best, score, offered) in new[] { (0, 9, false), (0, 10, true), (60, 19, false), (60, 20, true), (150, 29, false), (150, 30, true) })
		{
			Inventory.Instance.BestScore.Value = best;
			Score.Instance.score = score;
			Assert.Equal(offered, rule.CanRevive);
		}

		Score.Instance.score = 0;
		BiPed.Instance.deathType = BiPed.DeathType.Crack;
		// On a crack death each read of CanRevive counts one more death on yodo1CurrentCrack: only
		// the third read offers a revive, the fourth does not.
		var crack = new Crack();
		game.yodo1Control.yodo1CurrentCrack = crack;
		Assert.Equal(new[] { false, false, true, false }, new[] { rule.CanRevive, rule.CanRevive, rule.CanRevive, rule.CanRevive });
		game.yodo1Control.yodo1CurrentCrack = new Crack();
		Assert.False(rule.CanRevive);
		game.yodo1Control.yodo1CurrentCrack = crack;
		Assert.Equal(new[] { false, false }, new[] { rule.CanRevive, rule.CanRevive });
	}

	[Fact]
	public void OnlineParametersChangeTheRulesTheyNameAndMissingKeysKeepTheDefaults()
	{
		// Only the keys given change: minDistance sets data[1] to 10 while 90, 15 and 3 stay;
		// freegift alone is on; startDate replaces entry 1 of chineseNewYearData; giftTimes reads
		// two values as minutes and the third as hours; gachaAdButtonTime, absent, stays 6.
		var game = Boot("\"sameCrackRule\": \"2\", \"distanceRule\": \"0,50,5\", \"giftTimes\": \"1,2,3\", \"KTPlayEnable\": \"on\","
			+ " \"interstitialData\": {\"interstitialData\": [{\"minDistance\": 10}]}, \"videoData\": {\"videoData\": [{\"freegift\": \"on\"}]},"
			+ " \"chineseNewYearDate\": {\"chineseNewYearDate\": [{\"startDate\": \"2020.1.1\"}]}, \"deviceId\": \"x," + Yodo1U3dUtils.getDeviceId() + "\"");
		var control = game.yodo1Control;
		Assert.Equal(new[] { 90, 10, 15, 3 }, control.yodo1InterstitialData);
		Assert.Equal(new[] { false, false, false, false, false, true }, control.yodo1VideoData);
		Assert.Equal(new[] { "off", "2020.1.1", "2019.2.19" }, control.chineseNewYearData);
		Assert.Equal(new[] { TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(2), TimeSpan.FromHours(3) }, game.yodo1AdManager.giftTimes);
		Assert.Equal(6, game.yodo1AdManager.gachaAdButtonTime);
		Assert.True(control.isShowKTPlay);
		// A deviceId list holding this device's id adds the ShowVideo and ShowInterstitial buttons
		// to world select.
		var testButtons = game.rootTransform.Find("WorldSelectMenu/WorldSelectCanvas/CanvasSafeArea/TopOffset");
		Assert.NotNull(testButtons.Find("ShowVideo(Clone)"));
		Assert.NotNull(testButtons.Find("ShowInterstitial(Clone)"));

		// distanceRule 0,50,5 lowers the no-best-score band from 10 to 5, and sameCrackRule 2
		// offers the revive on the second death on a crack instead of the third.
		var rule = World.Instance.reviveRule;
		Inventory.Instance.BestScore.Value = 60;
		Score.Instance.score = 19;
		Assert.False(rule.CanRevive);
		Inventory.Instance.BestScore.Value = 0;
		Score.Instance.score = 5;
		Assert.True(rule.CanRevive);
		Score.Instance.score = 0;
		BiPed.Instance.deathType = BiPed.DeathType.Crack;
		control.yodo1CurrentCrack = new Crack();
		Assert.Equal(new[] { false, true }, new[] { rule.CanRevive, rule.CanRevive });
	}

	[Fact]
	public void AdEventsAlsoCountInAdAllForClickShowAndSuccessOnly()
	{
		string log = Logged(() =>
		{
			// An AD event whose value is CLICK is first counted in Yodo1Analytics_AD_ALL as
			// {CLICK=1}; SHOWInterstitial is not counted, nor is a FreeGift event even with SHOW.
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object> { { "VideoCoin", "CLICK" } });
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object> { { "Interstitial", "SHOWInterstitial" } });
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_FreeGift, new Dictionary<string, object> { { "Endgame", "SHOW" } });
		});
		Assert.Equal(new[]
		{
			"[Yodo1Analytics] customEvent Yodo1Analytics_AD_ALL {CLICK=1}",
			"[Yodo1Analytics] customEvent Yodo1Analytics_AD {VideoCoin=CLICK}",
			"[Yodo1Analytics] customEvent Yodo1Analytics_AD {Interstitial=SHOWInterstitial}",
			"[Yodo1Analytics] customEvent Yodo1Analytics_FreeGift {Endgame=SHOW}",
		}, log.Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}
}
