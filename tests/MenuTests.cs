/*
 * Plays menu paths through the Commands console on a fresh scene: pausing, backing out of nested
 * menus, language, character, world, revive, prize machine, holiday gift, mission, badge and
 * social unlocks. Start clears PlayerPrefs and saves only the distance and coins a test needs, and
 * Press waits 90 frames after each call so menu transitions finish before the next check.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	// A player past the tutorial (City at 140: the Lava world unlocked), on the road, ready to step.
	static Game Start(int coins = 0)
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("City_DistanceReached", 140);
		PlayerPrefs.SetInt("Coins", coins);
		var game = Scene.Build();
		Commands.Run("frames 200");
		return game;
	}

	// The run's first step.
	static void Step()
	{
		Commands.Run("hold");
		Commands.Run("frames 25");
		Commands.Run("release");
		Commands.Run("frames 25");
	}

	static void Press(string call)
	{
		Commands.Run("press " + call);
		Commands.Run("frames 90");
	}

	[Fact]
	public void EscapePausesAndUnpausingRampsTimeBackIn()
	{
		var game = Start();
		Commands.Run("key Escape");
		Commands.Run("frames 2");
		Assert.True(game.IsPaused);
		Assert.Equal(0, Time.timeScale);

		Commands.Run("key Escape");
		Commands.Run("frames 2");
		Assert.Equal(MenuState.Gameplay, game.menuState);
		// Unpausing returns to Gameplay with time still frozen; the scale reaches 1 only about 30
		// frames later, a ramp rather than a jump.
		Assert.Equal(0, Time.timeScale);
		Commands.Run("frames 30");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void LeavingASubMenuReturnsToItsParent()
	{
		var game = Start();
		Press("Game.set_IsInCharacterSelect true");
		Press("Game.set_IsInBadgeSelect true");
		Press("Game.set_IsInBadgeSelect false");
		// Closing badge select, opened from character select, lands back in character select, not
		// in gameplay.
		Assert.Equal(MenuState.CharacterSelect, game.menuState);
		Press("Game.set_IsInCharacterSelect false");
		Assert.Equal(MenuState.Gameplay, game.menuState);

		Press("MainButtons.ModeSelectButtonPressed");
		Press("Game.set_IsInCharacterSelect true");
		Press("Game.set_IsInStickerEditor true");
		Press("Game.set_IsInStickerEditor false");
		Press("Game.set_IsInCharacterSelect false");
		// The sticker editor sits under character select, itself opened from world select, so
		// closing both returns to world select.
		Assert.Equal(MenuState.WorldSelect, game.menuState);

		Press("Game.set_IsInSettings true");
		Press("Game.set_IsSelectingLanguage true");
		// From the language list ExitSettings goes back one level, to Settings; a second
		// ExitSettings returns to world select, where settings were opened.
		Press("Game.ExitSettings");
		Assert.Equal(MenuState.Settings, game.menuState);
		Press("Game.ExitSettings");
		Assert.Equal(MenuState.WorldSelect, game.menuState);
		Press("Game.set_IsInWorldSelect false");
		Assert.Equal(MenuState.Gameplay, game.menuState);
	}

	[Fact]
	public void TheLanguageScreenSavesTheLanguageTapped()
	{
		Start();
		Press("Game.set_IsInSettings true");
		// tap gives an error text when the button is not on screen and null when it landed; the
		// language buttons exist only after tapping Language.
		Assert.Equal("No button ChineseTraditional on the screen", Commands.Run("tap ChineseTraditional"));
		Commands.Run("tap Language");
		Commands.Run("frames 90");
		Assert.Null(Commands.Run("tap ChineseTraditional"));
		Assert.Equal(Translations.SupportedLanguage.ChineseTraditional, Translations.Instance.currentLanguage);
		// The language is saved as its enum value, 2, under the key BootTests seeds.
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLanguage"));
	}

	[Fact]
	public void CharacterSelectChoosesTheUnlockedSlicesForTheNextRunAndRefusesALockedCharacter()
	{
		var game = Start();
		var inventory = Inventory.Instance;
		// -1 marks a slice unlocked, as in PurchaseTests.SliceUnlocked: here the pirate's legs and
		// head but not its body.
		inventory.GetItem("character.pirate.legs").Value = -1;
		inventory.GetItem("character.pirate.head").Value = -1;
		Press("MainButtons.ShowLimitedOfferPressed");
		Assert.Equal("Astronaut", game.characterTurnTable.currentCharacter.name);

		Commands.Run("tap Choose");
		// Choose and Buy on the locked Astronaut change nothing: the selection stays 0 and its
		// body stays locked.
		Commands.Run("tap Buy");
		Assert.Equal(0, inventory.SelectedCharacter.Value);
		Assert.Equal(0, inventory.GetItem("character.astronaut.body").Value);
		Commands.Run("tap Previous");
		Commands.Run("tap Previous");
		Commands.Run("tap Choose");
		Press("Game.set_IsInCharacterSelect false");
		Press("MainButtons.RestartGame");
		Assert.Equal(1, inventory.SelectedCharacter.Value);
		// Two steps back selects character 1; the next run wears it on the unlocked legs and head
		// and character 0 on the locked body, in the order legs, body, head.
		Assert.Equal(new[] { 1, 0, 1 }, BiPed.Instance.wornCharacters);
	}

	[Fact]
	public void WorldSelectMidRunEndsTheRunUncountedAndAnUnlockedWorldReloadsTheScene()
	{
		var game = Start();
		Step();
		Press("MainButtons.ModeSelectButtonPressed");
		// Leaving mid-run records the fall as MenuSwap and does not count a game.
		Assert.Equal(BiPed.DeathType.MenuSwap, BiPed.Instance.deathType);
		Assert.Equal(0, Inventory.Instance.Games.Value);

		Press("WorldSelectMenu.SelectWorld 2");
		// World 2 is still locked, so the menu stays open; world 1, Lava, then loads with the
		// player standing.
		Assert.Equal(MenuState.WorldSelect, game.menuState);
		World.GetWorldForType(WorldType.Lava).DistanceReached.Value = 40;
		Press("WorldSelectMenu.SelectWorld 1");
		Assert.Equal(MenuState.Gameplay, game.menuState);
		Assert.Equal(WorldType.Lava, game.currentWorldType);
		Assert.Equal(1, Inventory.Instance.SelectedWorldType.Value);
		Assert.False(BiPed.Instance.hasFallenOver);
	}

	[Theory]
	[InlineData(300, true)]
	[InlineData(30, false)]
	public void PayingForAReviveCostsItsPriceAndRevives(int coins, bool revives)
	{
		var game = Start(coins);
		Step();
		BiPed.Instance.FallOver(BiPed.DeathType.Crack);
		Commands.Run("frames 150");
		// The price comes from the effective score at death; the test expects 300 coins to cover
		// it and 30 not to, in which case the coins stay and the player stays down.
		int cost = game.mainButtons.GetReviveCoinCostForScore(Score.effectiveScore);

		Press("MainButtons.PayForRevive");
		Commands.Run("frames 90");
		Assert.Equal(revives ? coins - cost : coins, Inventory.Instance.Coins.Value);
		Assert.Equal(revives, !BiPed.Instance.hasFallenOver);
	}

	[Fact]
	public void APrizeMachineLaunchCostsAHundredCoinsAndUnlocksTheSavedValuesSliceOfTheCommonestGroup()
	{
		var game = Start(150);
		// The pirate (rarity 1) is owned: 5 picks among the astronaut's slices, not the dog onesie's too.
		foreach (var slice in new[] { "legs", "body", "head" })
		{
			Inventory.Instance.GetItem("character.pirate." + slice).Value = -1;
		}
		Inventory.Instance.RandomValueForNextCharacterUnlock.Value = 5;
		Press("MainButtons.WinAPrizeButtonPressed");
		Assert.Equal(MenuState.LauncherSelect, game.menuState);

		Commands.Run("press CharacterLauncherMachine.Launch");
		Commands.Run("frames 250");
		// 150 − 100 leaves 50; the second launch, with only 50 coins, unlocks nothing, so the
		// count stays 1.
		Assert.Equal(50, Inventory.Instance.Coins.Value);
		Assert.Equal(1, Inventory.Instance.GetItem("character.astronaut.head").Value);
		Assert.NotEqual(5, Inventory.Instance.RandomValueForNextCharacterUnlock.Value);
		Assert.Equal(1, Inventory.Instance.CharacterUnlockCount.Value);
		Assert.Equal(1, Inventory.Instance.WinAPrizePurchaseCount.Value);

		Commands.Run("press CharacterLauncherMachine.Launch");
		Commands.Run("frames 250");
		Assert.Equal(1, Inventory.Instance.CharacterUnlockCount.Value);
	}

	[Fact]
	public void TheHolidaysThirdGiftLaunchesTheGodOfWealthsBody()
	{
		var game = Start();
		Assert.Same(game.holidayMenu, HolidayMenu.Instance);
		Inventory.Instance.Yodo1HolidayUnlocked.Bool = true;
		Inventory.Instance.Yodo1HolidayGiftsOpened.Value = 3;
		Press("Game.set_IsInHolidayMenu true");
		Press("HolidayMenu.GiveGift 2");
		Commands.Run("frames 60");
		// Once the launch has played, the god of wealth's body is unlocked and CNYLaunchIndex is
		// back at -1.
		Assert.Equal(1, Inventory.Instance.GetItem("character.godofwealth.body").Value);
		Assert.Equal(-1, game.yodo1Control.CNYLaunchIndex);
	}

	[Fact]
	public void AMissionTakenAtTheStandPaysWhenItsScoreIsReachedInOneRun()
	{
		var game = Start();
		// A target of 2 shows the one-run rule: 1 point, then a fall that clears progress, then 1
		// + 1 reaches the target and pays 20 coins.
		Object.FindObjectOfType<MissionStand>().targetScore = 2;
		Press("MissionStand.Open");
		Assert.Equal(InGameMenuState.MissionStand, game.inGameMenuState);
		Press("MissionStand.Accept");
		Assert.Equal(InGameMenuState.None, game.inGameMenuState);

		Mission.Instance.OnAction(MissionInfo.ActionType.Score, 1);
		Mission.Instance.OnFall();
		Mission.Instance.OnAction(MissionInfo.ActionType.Score, 1);
		Assert.Equal(0, Inventory.Instance.Coins.Value);
		Mission.Instance.OnAction(MissionInfo.ActionType.Score, 1);
		Assert.Equal(20, Inventory.Instance.Coins.Value);
		Assert.True(game.thisGame.missionCompleted);
		Assert.True(game.missionDisplay.IsOnScreen);
		Assert.False(Mission.Instance.IsActive);
	}

	[Fact]
	public void BuyABadgeOpensOnTheFirstAffordableOneWhichIsBoughtAndWorn()
	{
		var game = Start(300);
		Press("MainButtons.BuyABadgeButtonPressed");
		// With 300 coins the menu opens on index 1, the first badge the player can afford.
		Assert.Equal(1, game.badgeSelectMenu.selectedIndex);

		Press("BadgeSelectMenu.ChooseBadge 3");
		Press("BadgeSelectMenu.ChooseBadge 1");
		// Choosing 3 buys nothing, so only badge 1 is paid for: 300 − 150 leaves 150, and it is
		// worn.
		Assert.Equal(150, Inventory.Instance.Coins.Value);
		Assert.Equal(1, Inventory.Instance.SelectedBadge.Value);
		Assert.False(Inventory.Instance.GetItem("badge.crown").Bool);
	}

	[Fact]
	public void ABadgeThatComesDuringARunIsTheOneUnlockedThisGame()
	{
		Start();
		Commands.Run("ktplay-reward badge.star 1");
		Commands.Run("frames 1");
		// A badge granted before the run starts does not count for this game (0); during the run
		// the heart is recorded as badge 2.
		Assert.Equal(0, CharacterBadgeProperty.Instance.UnlockedBadgeThisGame);

		Step();
		Commands.Run("ktplay-reward badge.heart 1");
		Assert.Equal(2, CharacterBadgeProperty.Instance.UnlockedBadgeThisGame);
	}

	[Fact]
	public void FollowOnTwitterUnlocksThatHandlesItem()
	{
		Start();
		Commands.Run("press MainButtons.FollowOnTwitter dev_handle_b");
		// The handle chooses which unlock item is granted; the other handle's item stays 0.
		Assert.Equal(1, Inventory.Instance.GetItem("unlock.dev_b").Value);
		Assert.Equal(0, Inventory.Instance.GetItem("unlock.dev_a").Value);
	}
}
