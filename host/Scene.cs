/*
 * Builds the whole game scene in code and wakes it in one step. Build first clears engine state
 * and the program's static singletons, then registers the prefab templates that scripts fetch
 * through Resources, then assembles everything under an inactive root. Each field and each button
 * is wired before the root is switched on. Small helpers create objects and attach components
 * after parenting; a button carries a ButtonCall that names a target, a method and fixed
 * arguments. Set writes private fields by reflection, and FillEmpty runs last on Game and
 * MainButtons to give every field still null a plain child object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Does what the game's scene file did in Unity: builds the scene's objects with the fields the
// scripts read set as the inspector held them, registers the prefabs the code loads by path, then
// wakes the whole scene at once (Awake, OnEnable; Start comes with the first frame).
public static class Scene
{
	/// <summary>
	/// Covers public and private instance fields, so Set can reach fields the scripts keep private,
	/// such as HolidayMenu's.
	/// </summary>
	static readonly BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// Returns the Game component on the scene root; statics and prefabs are readied first, since
	/// nothing in the scene wakes until the root is activated at the end.
	/// </summary>
	public static Game Build()
	{
		Engine.Reset();
		// Runs before any object is made, so components waking later don't find singletons, pools
		// or clocks left by a previous build.
		ResetStatics();
		RegisterPrefabs();

		// Built inactive, so that nothing wakes before every field is set.
		var root = new GameObject("Scene");
		root.SetActive(false);
		// Game sits on the root itself, so it wakes together with everything else when the root is
		// activated.
		var game = root.AddComponent<Game>();
		var r = root.transform;
		game.rootTransform = r;

		// The camera carries LagToTransform, which Game drives as cameraMover; its start position
		// is also stored as startupCameraPosition.
		var camera = Obj("MainCamera", r, typeof(MainCamera), typeof(LagToTransform));
		game.startupCameraPosition = new Vector3(4, 1.5f, -1.5f);
		camera.transform.position = game.startupCameraPosition;
		// Faces along -x, the same axis every later camera view uses.
		camera.transform.rotation = Quaternion.LookRotation(Vector3.left);
		game.cameraMover = camera.GetComponent<LagToTransform>();
		game.mainEventSystem = Add<EventSystem>("EventSystem", r);

		var logo = Obj("StepManLogo", r, typeof(MeshFilter), typeof(LagToTransform));
		// Logo is a child of StepManLogo, so moving the parent through logoMover carries the logo
		// with it.
		Obj("Logo", logo.transform, typeof(MeshFilter));
		game.logoMover = logo.GetComponent<LagToTransform>();

		game.bootupAnimation = Add<Animation>("BootupAnimation", r);
		Obj("Icon", game.bootupAnimation.transform);
		game.countdownAnimation = Add<Animation>("CountdownAnimation", r);
		// Sets the CountDownTimer state's length to 3 seconds.
		game.countdownAnimation["CountDownTimer"].length = 3;

		// The camera, looking along -x at the road (+z), and the menus' views.
		game.preGameCameraPosition = new Vector3(14, 4, -3);
		game.preGameCameraLookat = new Vector3(0, 1, 3);
		game.settingsCameraPositionOffset = new Vector3(9, 3, -4);
		game.creditsCameraPositionOffset = new Vector3(7, 2.5f, -4);
		game.creditsCameraLookatOffset = new Vector3(0, 0.5f, 0);
		game.pauseMenuHeadCameraLookatOffset = new Vector3(0, -0.2f, 0.3f);
		game.pauseMenuHeadCameraPositionOffset = new Vector3(2.5f, 0.5f, -2);
		// Two entries each, so the position and offset arrays have the same length.
		game.gameplayCameraPositions = new[] { new Vector3(6, 3, -2), new Vector3(8, 4, -3) };
		game.gameplayCameraOffsets = new[] { new Vector3(0, 0, 2), new Vector3(0, 0, 3) };
		game.launcherSelectCameraPosition = new Vector3(8, 3, 0);
		game.launcherSelectCameraLookat = new Vector3(0, 1.5f, 0);
		game.cameraDrag = 0.75f;
		game.cameraAcceleration = 5;
		// The shake's end time, 0.5, comes before the zoom-out time, 1.5.
		game.deathCamera = new Game.DeathCamera
		{
			zoomOutAtTime = 1.5f, shakeDoneAtTime = 0.5f, fieldOfView = 35, shakeSize = Vector3.one * 0.05f,
			dragWhenZoomedIn = 0.6f, accelerationWhenZoomedOut = 15, dragWhenZoomingOut = 0.85f, accelerationWhenZoomingOut = 3,
			distanceFromHead = 2, rotationOffset = Quaternion.identity,
		};
		// Four colours in order: yellow, orange (1, 0.5, 0), red and magenta (1, 0, 1).
		game.comboColorCycle = new[] { Color.yellow, new Color(1, 0.5f, 0, 1), Color.red, new Color(1, 0, 1, 1) };
		// The keys at 0 and 0.5 both hold 0.2, so the curve is flat for the first half second,
		// then climbs to 1 by time 1.5.
		game.timeSlowdownCurve = new AnimationCurve(new Keyframe(0, 0.2f), new Keyframe(0.5f, 0.2f), new Keyframe(1.5f, 1));
		// A 0-to-1 curve over one unit of time; switchWordsCurve gets the same shape as a separate
		// instance.
		game.backFootPickupCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		game.switchWordsCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		game.movementProperties = new BiPed.MovementProperties();
		game.adPrefs = new Game.ADPrefs
		{
			chance = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)), minDist = 100, maxDist = 400, secTimeAfterGameStart = 90,
			minTimeAfterInterstitial = 3, minTimeAfterRewardAd = 15, minTimeAfterPurchase = 10, hoursForStarterPack = 24,
		};

		// Objects built inside Engine.BuildAsset's scope with no parent sit outside the scene
		// root, like the templates in RegisterPrefabs.
		using (Engine.BuildAsset())
		{
			game.sparklePoolable = Add<PoolableAsset>("Sparkle", null);
			// One object carries the popup, its pooling and its text; Game keeps the ScorePopup
			// component.
			var popup = Obj("ScorePopup", null, typeof(ScorePopup), typeof(PoolableAsset), typeof(FontRenderer));
			game.scorePopupPrefab = popup.GetComponent<ScorePopup>();
		}

		var gameScene = Obj("GameScene", r).transform;
		game.worldStuff = Obj("WorldStuff", gameScene).transform;
		Obj("HolidayCalendar", game.worldStuff);
		// The same builder makes the registered ChineseNewYear prefab; this copy belongs to the
		// scene and starts hidden.
		var holiday = BuildHolidayMenu("HolidayStuff", gameScene);
		holiday.gameObject.SetActive(false);
		game.holidayStuff = holiday.transform;
		game.holidayMenu = holiday;
		// The Halloween text and the speed-up text also start switched off.
		game.halloweenRunText = Obj("HalloweenRunText", gameScene);
		game.halloweenRunText.SetActive(false);
		game.speedUpTextAnimator = Add<Animator>("SpeedUpText", gameScene);
		game.speedUpTextAnimator.gameObject.SetActive(false);
		// A single opponent ground; isForOpponent is an int, set to 1.
		game.opponentPlayerGrounds = new[] { Add<Ground>("OpponentGround", gameScene) };
		game.opponentPlayerGrounds[0].isForOpponent = 1;
		// The chained assignment stores the array on the component and also keeps it in badges,
		// which the badge buttons below index into.
		var badges = Add<CharacterBadgeProperty>("Badges", gameScene).badges = new[]
		{
			new CharacterBadgeProperty.Badge { name = "none", price = 0 },
			new CharacterBadgeProperty.Badge { name = "star", price = 150 },
			new CharacterBadgeProperty.Badge { name = "heart", price = 250 },
			new CharacterBadgeProperty.Badge { name = "crown", price = 500 },
		};

		// The mission stand by the spawn point, and the menu it zooms in on.
		var stand = Add<MissionStand>("MissionStand", gameScene);
		// standButton holds the button's GameObject, not the MeshButton.
		stand.standButton = Button("Stand", stand.transform, stand, "Open").gameObject;
		// Its canvas wraps its children in a CanvasSafeArea; the buttons stay direct children of the menu.
		stand.zoomedInMenu = Obj("ZoomedInMenu", Canvas("MissionCanvas", stand.transform).transform, typeof(RectTransform)).transform;
		Button("MissionAcceptButton", stand.zoomedInMenu, stand, "Accept");
		// Close calls Game.ExitInGameMenu rather than a method of the stand.
		Button("Close", stand.zoomedInMenu, game, "ExitInGameMenu");
		stand.rewardText = Text("Reward", stand.zoomedInMenu);

		game.youDied = Obj("YouDied", gameScene, typeof(YouDiedAnimator));
		// YouDiedAnimator holds for 2.
		game.youDied.GetComponent<YouDiedAnimator>().holdTime = 2;
		Text("Text", game.youDied.transform);

		// Settings: a truck whose first child is what the settings camera looks at.
		game.settingsStuff = Obj("SettingsStuff", gameScene).transform;
		var settingsTruck = Obj("SettingsTruck", game.settingsStuff).transform;
		settingsTruck.localPosition = new Vector3(0, 1, 0);
		game.settingsMenuCanvas = Canvas("SettingsMenuCanvas", settingsTruck);
		var settingsMenu = game.settingsMenuCanvas.transform;
		// The gift-code reader runs all the time; it shows the user id on the settings screen.
		root.AddComponent<DevGiftManager>().userIDText = Text("UserID", settingsMenu);
		game.buildVersion = Text("BuildVersion", settingsMenu);
		game.settingsLanguageCanvas = Canvas("SettingsLanguageCanvas", settingsTruck);
		game.settingsCreditsBack = Canvas("SettingsCreditsBack", settingsTruck);
		game.settingsCreditsNames = Canvas("SettingsCreditsNames", settingsTruck);
		game.settingsCreditsStuff = Obj("SettingsCreditsStuff", settingsTruck);
		// Buttons reach properties through their setter methods, set_<Name>, with the new value as
		// the only argument.
		Button("Language", settingsMenu, game, "set_IsSelectingLanguage", true);
		Button("Credits", settingsMenu, game, "set_IsViewingCredits", true);
		Button("Back", settingsMenu, game, "ExitSettings");
		// The language canvas and the credits canvas each get their own Back button, and all of
		// them call ExitSettings.
		Button("Back", game.settingsLanguageCanvas.transform, game, "ExitSettings");
		// One button per SupportedLanguage value, named by the value; each one sets
		// Translations.Instance.currentLanguage to its value, so a new enum value gets its button
		// with no other change.
		foreach (Translations.SupportedLanguage language in Enum.GetValues(typeof(Translations.SupportedLanguage)))
		{
			Button(language.ToString(), game.settingsLanguageCanvas.transform, Translations.Instance, "set_currentLanguage", language);
		}
		Button("Back", game.settingsCreditsBack.transform, game, "ExitSettings");

		game.worldSelectMenu = Add<WorldSelectMenu>("WorldSelectMenu", r);
		var worldCanvas = Canvas("WorldSelectCanvas", game.worldSelectMenu.transform).transform;
		// Back sits under TopOffset; the Buttons row under BottomOffset gets the Leaderboards
		// button once MainButtons exists.
		Button("Back", Obj("TopOffset", worldCanvas, typeof(RectTransform)).transform, game, "set_IsInWorldSelect", false);
		var worldButtons = Obj("Buttons", Obj("BottomOffset", worldCanvas, typeof(RectTransform)).transform, typeof(RectTransform)).transform;
		var worlds = Obj("Worlds", worldCanvas, typeof(RectTransform)).transform;
		// Sized from World.worlds; each name comes from casting the index to WorldType, so
		// World.worlds must follow the order of the WorldType values, and SelectWorld receives the
		// index.
		game.worldSelectMenu.worldButtons = new MeshButton[World.worlds.Length];
		for (int i = 0; i < World.worlds.Length; i++)
		{
			game.worldSelectMenu.worldButtons[i] = Button(((WorldType)i).ToString(), worlds, game.worldSelectMenu, "SelectWorld", i);
		}

		game.launcherMachine = Add<CharacterLauncherMachine>("LauncherMachine", r);
		var launcherBack = Canvas("LauncherBackCanvas", game.launcherMachine.transform).transform;
		Button("Back", Obj("BottomButtons", launcherBack, typeof(RectTransform)).transform, game, "set_IsInLauncherSelect", false);
		Button("Launch", launcherBack, game.launcherMachine, "Launch");
		var launcherDone = Canvas("LauncherDoneCanvas", game.launcherMachine.transform).transform;
		var safeArea = Obj("SafeAreaSizer", launcherDone, typeof(RectTransform), typeof(SetCanvasBounds));
		// The sizer resizes its own RectTransform.
		safeArea.GetComponent<SetCanvasBounds>().panel = (RectTransform)safeArea.transform;
		Obj("CapsuleRewardInfo", safeArea.transform, typeof(RectTransform));

		// The character select turntable and the badge and sticker menus beside it.
		game.characterTurnTable = Add<CharacterTurnTable>("CharacterTurnTable", gameScene);
		// The turntable and the two menus beside it step back along z by 4: -6, -10, -14.
		game.characterTurnTable.transform.position = new Vector3(0, 0, -6);
		var characterCanvas = Canvas("CharacterSelectCanvas", game.characterTurnTable.transform).transform;
		Button("Back", characterCanvas, game, "set_IsInCharacterSelect", false);
		// Previous and Next call Turn with -1 and 1.
		Button("Previous", characterCanvas, game.characterTurnTable, "Turn", -1);
		Button("Next", characterCanvas, game.characterTurnTable, "Turn", 1);
		Button("Choose", characterCanvas, game.characterTurnTable, "Choose");
		Button("Buy", characterCanvas, game.characterTurnTable, "Buy");
		Button("Badges", characterCanvas, game, "set_IsInBadgeSelect", true);
		Button("Stickers", characterCanvas, game, "set_IsInStickerEditor", true);
		game.badgeSelectMenu = Add<BadgeSelectMenu>("BadgeSelectMenu", gameScene);
		game.badgeSelectMenu.transform.position = new Vector3(0, 0, -10);
		Button("Back", Canvas("BadgeSelectCanvas", game.badgeSelectMenu.transform).transform, game, "set_IsInBadgeSelect", false);
		var badgeRow = Obj("BadgeButtons", game.badgeSelectMenu.transform, typeof(RectTransform)).transform;
		// Each badge's button calls ChooseBadge with the badge's position in the array; for
		// example, heart gives 2.
		game.badgeSelectMenu.badgeButtons = Array.ConvertAll(badges, b => Button(b.name, badgeRow, game.badgeSelectMenu, "ChooseBadge", Array.IndexOf(badges, b)));
		game.stickerEditorMenu = Add<StickerEditorMenu>("StickerEditorMenu", gameScene);
		game.stickerEditorMenu.transform.position = new Vector3(0, 0, -14);
		Button("Back", Canvas("StickerEditorCanvas", game.stickerEditorMenu.transform).transform, game, "set_IsInStickerEditor", false);

		// Comes after the badge menu is built, because BuildMainButtons copies
		// game.badgeSelectMenu into MainButtons; the buttons below target game.mainButtons, so
		// they must follow it.
		game.mainButtons = BuildMainButtons(game, r, holiday, gameScene);
		Button("Leaderboards", worldButtons, game.mainButtons, "LeaderboardsPressed");
		game.restorePurchasesButton = Button("RestorePurchases", settingsMenu, game.mainButtons, "RestorePurchases");
		game.privacyPolicyButton = Button("PrivacyPolicy", settingsMenu, game.mainButtons, "PrivacyPolicyPressed");
		// Each credits name button passes its own handle string to FollowOnTwitter.
		foreach (var handle in new[] { "dev_handle_a", "dev_handle_b" })
		{
			Button(handle, game.settingsCreditsNames.transform, game.mainButtons, "FollowOnTwitter", handle);
		}
		// Score lives on the HUD object that BuildMainButtons made.
		game.score = game.mainButtons.GetComponent<Score>();

		// Runs after every other assignment, so only fields still null get a child object; the
		// named fields stay null.
		FillEmpty(game, "yodo1Control", "yodo1AdManager", "yodo1KTPlaySDKManager", "yodo1KTPlay", "activateButtonNextUpdate");
		// mainPlayerGround is not assigned above, so this line relies on FillEmpty having created
		// it.
		game.mainPlayerGround.allowCoins = true;

		// Activating the root runs Awake and OnEnable across the hierarchy with every field
		// already set; objects switched off above stay asleep until they are turned on.
		root.SetActive(true);
		return game;
	}

	// The game-over and in-game buttons, the texts and menus MainButtons drives, and the score.
	static MainButtons BuildMainButtons(Game game, Transform parent, HolidayMenu holiday, Transform gameScene)
	{
		// One HUD object carries MainButtons, the recorder, Score and MissionDisplay.
		var hud = Obj("HUD", parent, typeof(MainButtons), typeof(RecordGameplay), typeof(Score), typeof(MissionDisplay));
		var mb = hud.GetComponent<MainButtons>();
		var t = hud.transform;
		game.missionDisplay = hud.GetComponent<MissionDisplay>();
		mb.gameplayRecorder = hud.GetComponent<RecordGameplay>();
		mb.holidayMenu = holiday;
		mb.badgeSelectMenu = game.badgeSelectMenu;
		// The chained assignment gives all four fields one shared AnimationCurve instance, so
		// editing one edits them all; positionOffsetCurve gets its own.
		mb.scaleCurveX = mb.scaleCurveY = mb.lookAtCameraCurve = mb.uploadCanvasArcAmountCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		mb.positionOffsetCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		// The menu canvas stands where the gameplay camera is (x 6); the game-over view is at
		// preGameCameraPosition.
		var menu = Canvas("MainMenuCanvas", t).transform;
		menu.localPosition = new Vector3(6, 2, 0);
		mb.mainMenuCanvas = menu;
		// The Return key also presses Continue.
		Button("Continue", menu, mb, "ContinueButtonPressed").respondToKey = KeyCode.Return;
		mb.specialButtons = (RectTransform)Obj("SpecialButtons", menu, typeof(RectTransform)).transform;
		var special = mb.specialButtons;
		mb.freeGiftButton = Button("FreeGift", special, mb, "OpenFreeGift");
		mb.timeTillFreeGiftText = Text("TimeTillFreeGift", mb.freeGiftButton.transform);
		mb.holidayGiftButton = Button("HolidayGift", special, game, "set_IsInHolidayMenu", true);
		mb.holidayText = Text("HolidayText", mb.holidayGiftButton.transform);
		mb.watchAdButton = Button("WatchAd", special, mb, "WatchAd");
		mb.winAPrizeButton = Button("WinAPrize", special, mb, "WinAPrizeButtonPressed");
		mb.coinsToGoText = Text("CoinsToGo", mb.winAPrizeButton.transform);
		mb.buyBadgeButton = Button("BuyBadge", special, mb, "BuyABadgeButtonPressed");
		mb.worldReminderButton = Button("WorldReminder", special, mb, "ModeSelectButtonPressed");
		mb.costumeReminderButton = Button("CostumeReminder", special, game, "set_IsInCharacterSelect", true);
		mb.limitedTimeOfferContainer = Obj("LimitedTimeOffer", special, typeof(RectTransform));
		mb.limitedTimeOfferTitleText = Text("Title", mb.limitedTimeOfferContainer.transform);
		var offer = Button("ShowOffer", mb.limitedTimeOfferContainer.transform, mb, "ShowLimitedOfferPressed");
		// The offer button's label is a FontRenderer on the button's own object.
		mb.limitedTimeOfferButtonText = offer.gameObject.AddComponent<FontRenderer>();

		// The bottom row rises from the middle outwards, by each button's x.
		var bottom = Obj("BottomButtons", menu, typeof(RectTransform), typeof(FocusChildSelectableWhenEnabled));
		mb.bottomButtons = (RectTransform)bottom.transform;
		// 24 wide, which leaves room for the five buttons spaced 4 apart.
		mb.bottomButtons.sizeDelta = new Vector2(24, 3);
		mb.endGameButtonsFocusser = bottom.GetComponent<FocusChildSelectableWhenEnabled>();
		mb.leaderboardButton = Button("Leaderboard", bottom.transform, mb, "LeaderboardsPressed");
		var characters = Button("Characters", bottom.transform, game, "set_IsInCharacterSelect", true);
		mb.worldSelectButton = Button("WorldSelect", bottom.transform, mb, "ModeSelectButtonPressed");
		mb.uploadButton = Button("Upload", bottom.transform, mb, "UploadButtonPressed");
		var settings = Button("Settings", bottom.transform, game, "set_IsInSettings", true);
		// x runs -8, -4, 0, 4, 8, so the row is centred on its middle button, WorldSelect.
		float x = -8;
		foreach (var button in new[] { mb.leaderboardButton, characters, mb.worldSelectButton, mb.uploadButton, settings })
		{
			button.transform.localPosition = new Vector3(x, 0, 0);
			x += 4;
		}

		mb.uploadCanvas = (RectTransform)Obj("UploadCanvas", menu, typeof(RectTransform)).transform;

		// In-game elements, shown by MainButtons' <uiName>ShouldBeVisible checks, kept in front of
		// the camera.
		var inGame = Obj("InGameHud", t, typeof(PositionInFrontOfCamera)).transform;
		var score = hud.GetComponent<Score>();
		// Named sets each element's uiName to its object name, which the visibility checks go by.
		var scoreElement = Named("Score", inGame).transform;
		score.scoreText = Text("ScoreText", scoreElement);
		score.bestScoreText = Text("BestScoreText", scoreElement);
		// NewBest shows a fixed translated string.
		Text("Text", Named("NewBest", inGame).transform, Strings.NewBest);
		// Pause and Unpause are named elements that Wire turns into buttons, setting IsPaused to
		// true and false.
		Wire(Named("Pause", inGame), game, "set_IsPaused", true);
		Wire(Named("Unpause", inGame), game, "set_IsPaused", false);
		Named("TutorialAnimation", inGame);
		Wire(Named("WorldSwitch", inGame), mb, "ModeSelectButtonPressed");
		Named("CharacterSlicesUnlockedCounter", inGame, typeof(FontRenderer));
		Named("Processing", inGame, typeof(FontRenderer));
		var adCoins = Named("CoinsEarnedFromAd", inGame).transform;
		mb.coinsEarnedFromAdText = Text("CoinsEarnedFromAdText", adCoins);
		mb.coinsEarnedFromAdNumberText = Text("CoinsEarnedFromAdNumber", adCoins);

		// Menus that come up over the game-over view.
		var popups = Obj("Popups", t).transform;
		// Placed at the same local spot as the menu canvas, (6, 2, 0).
		popups.localPosition = menu.localPosition;
		var reminder = Named("SetReminderMenu", popups).transform;
		Button("Yes", reminder, mb, "YesToSetReminder");
		Button("No", reminder, mb, "NoToSetReminder");
		mb.timeTillFreeGiftReminderText = Text("TimeTillFreeGift", reminder);

		var revive = Named("ReviveMenu", popups).transform;
		// The Counter object carries both NumericCounter and the FontRenderer it shows.
		mb.reviveMenuCounter = Obj("Counter", revive, typeof(NumericCounter), typeof(FontRenderer)).GetComponent<NumericCounter>();
		mb.reviveMenuRadialCounter = Add<Image>("Radial", revive);
		var payForRevive = Button("PayForRevive", revive, mb, "PayForRevive");
		mb.reviveCost = Text("Cost", payForRevive.transform);
		// One object each for the coin and video revive paths.
		mb.reviveFromCoinsObjects = new[] { payForRevive.gameObject };
		mb.reviveFromVideoObjects = new[] { Button("WatchAdForRevive", revive, mb, "WatchAdForRevive").gameObject };
		Button("SkipRevive", revive, mb, "SkipReviveMenuPressed");

		var doubleCoins = Named("DoubleCoinsMenu", popups).transform;
		mb.doubleCoinsNumber = Text("Number", doubleCoins);
		mb.doubleCoinsCounter = Obj("Counter", doubleCoins, typeof(NumericCounter), typeof(FontRenderer)).GetComponent<NumericCounter>();
		mb.doubleCoinsRadialCounter = Add<Image>("Radial", doubleCoins);
		Button("WatchAdForDoubleCoins", doubleCoins, mb, "WatchAdForDoubleCoins");
		Button("SkipDoubleCoins", doubleCoins, mb, "SkipDoubleCoinsMenuPressed");

		var badgeUnlock = Named("BadgeUnlockMenu", popups).transform;
		mb.badgeUnlockPreview = Add<BadgeUnlockUI>("Preview", badgeUnlock);
		mb.badgeUnlockPreview.badgeNameText = Text("Name", mb.badgeUnlockPreview.transform);
		Button("SkipBadgeUnlock", badgeUnlock, mb, "SkipBadgeUnlockMenuPressed");

		// Two separate trucks, both under the game scene and both starting inactive.
		mb.deliveryTruck = BuildDeliveryTruck("DeliveryAnimation", gameScene);
		mb.deliveryTruck1 = BuildDeliveryTruck("DeliveryAnimation1", gameScene);
		// Fills MainButtons' remaining empty fields, leaving confettiPrefab null.
		FillEmpty(mb, "confettiPrefab");
		return mb;
	}

	// The free gift: a truck (or, in the holiday world, a sleigh) brings a crate that bursts into
	// coins. It comes on only when a gift is opened.
	static DeliveryTruck BuildDeliveryTruck(string name, Transform parent)
	{
		var truck = Add<DeliveryTruck>(name, parent);
		var t = truck.transform;
		// The crate hangs under Base, and its text and three panels hang under the crate.
		var crate = Obj("Crate", Obj("Base", t).transform).transform;
		truck.coinsEarnedText = Text("CoinsEarned", crate, Strings.CoinsEarnedFromAd);
		// Each crate panel has its own Rigidbody.
		Obj("CrateTop", crate, typeof(Rigidbody));
		Obj("CrateSide", crate, typeof(Rigidbody));
		Obj("CrateFront", crate, typeof(Rigidbody));
		// Both vehicles are always built.
		truck.Truck = Obj("Truck", t);
		truck.Sleigh = Obj("Sleigh", t);
		truck.coinSpawnPos = Obj("CoinSpawnPos", t).transform;
		// The coin spawn point is 1 up and the explosion point 0.5 up from the truck's origin.
		truck.coinSpawnPos.localPosition = new Vector3(0, 1, 0);
		truck.explosionPos = Obj("ExplosionPos", t).transform;
		truck.explosionPos.localPosition = new Vector3(0, 0.5f, 0);
		truck.noPlayerBounds = Obj("NoPlayerBounds", t).transform;
		// Scaled to 4 by 4 by 6.
		truck.noPlayerBounds.localScale = new Vector3(4, 4, 6);
		// Its clip, played on enable, drives in, bursts the crate, then pays out (the clip's events).
		var delivery = truck.gameObject.AddComponent<Animation>();
		// Makes the Delivery state's clip the component's default clip, which the events below are
		// added to.
		delivery.clip = delivery["Delivery"].clip;
		// In the 4-second clip, ExplodeCrate fires at 2.5 and AwardCoins 0.2 seconds later at 2.7,
		// both before the clip ends.
		delivery["Delivery"].length = 4;
		delivery.clip.AddEvent(new AnimationEvent { time = 2.5f, functionName = "ExplodeCrate" });
		delivery.clip.AddEvent(new AnimationEvent { time = 2.7f, functionName = "AwardCoins" });
		// Deactivated only after its setup is complete.
		truck.gameObject.SetActive(false);
		return truck;
	}

	// The holiday (Chinese New Year) stand: five gifts claimed a day at a time, or all at once
	// through a purchase.
	static HolidayMenu BuildHolidayMenu(string name, Transform parent)
	{
		var menu = Add<HolidayMenu>(name, parent);
		var t = menu.transform;
		var buttons = new List<MeshButton>();
		// Five gift buttons, each passing its index to GiveGift, spaced 1.5 apart along z and
		// centred: i = 0..4 gives z -3, -1.5, 0, 1.5, 3.
		for (int i = 0; i < 5; i++)
		{
			buttons.Add(Button("Gift" + i, t, menu, "GiveGift", i));
			buttons[i].transform.localPosition = new Vector3(0, 1, (i - 2) * 1.5f);
		}

		var purchase = Button("BuyAll", t, menu, "BuyAllItems");
		Button("Close", t, menu, "IsInGameplay");
		// The menu's fields are private, so Set writes them by reflection; each name must match
		// its field exactly, or GetField returns null and the call throws.
		Set(menu, "AllGiftButtons", buttons);
		// One gift type per button, in button order.
		Set(menu, "AllGifts", new List<HolidayMenu.GiftType> { HolidayMenu.GiftType.LAUNCHER, HolidayMenu.GiftType.COIN, HolidayMenu.GiftType.LAUNCHER, HolidayMenu.GiftType.COIN, HolidayMenu.GiftType.LAUNCHER });
		// Two store product ids.
		Set(menu, "IAPPricePoints", new List<string> { "steppypants.cny.presents.large", "steppypants.cny.presents.small" });
		Set(menu, "PurchaseButton", purchase.gameObject);
		Set(menu, "IAPPrice", Text("Price", purchase.transform));
		Set(menu, "TimeTillGiftDisplay", Text("TimeTillGift", t, Strings.Next_Gift));
		Set(menu, "TimeTillEventEnd", Text("TimeTillEventEnd", t));
		Set(menu, "HolidayUpsellFrequency", 3);
		// Placed by Yodo1Control at (16.9, 0, 9.6) in WorldStuff, turned to face +x.
		menu.desiredCameraPosition = new Vector3(23, 3, 9.6f);
		menu.desiredCameraLookat = new Vector3(16.9f, 1.5f, 9.6f);
		menu.desiredPortraitCameraPosition = new Vector3(26, 3.5f, 9.6f);
		menu.desiredPortraitCameraLookat = new Vector3(16.9f, 1.5f, 9.6f);
		return menu;
	}

	// The prefabs the code loads by path (Resources.Load), with the children it looks up.
	static void RegisterPrefabs()
	{
		using (Engine.BuildAsset())
		{
			// The same holiday builder as the scene copy, here with no parent.
			Resources.Register("Yodo1/ChineseNewYear", BuildHolidayMenu("ChineseNewYear", null).gameObject);
			// These three are single-object buttons.
			Resources.Register("Yodo1/KTPlayButton", Obj("KTPlayButton", null, typeof(RectTransform), typeof(MeshButton)));
			Resources.Register("Yodo1/ShowVideo", Obj("ShowVideo", null, typeof(RectTransform), typeof(MeshButton)));
			Resources.Register("Yodo1/ShowInterstitial", Obj("ShowInterstitial", null, typeof(RectTransform), typeof(MeshButton)));
			var gacha = Obj("GachaAdButton", null, typeof(RectTransform), typeof(MeshButton));
			// The gacha button's gachaTime text is its child.
			Text("gachaTime", gacha.transform);
			Resources.Register("Valdedor/GachaAdButton", gacha);
			// The retry template is a container, and its button is the againAPrize child.
			var retry = Obj("GachaAdButtonRetry", null, typeof(RectTransform));
			Obj("againAPrize", retry.transform, typeof(RectTransform), typeof(MeshButton));
			Resources.Register("Valdedor/GachaAdButtonRetry", retry);
			Resources.Register("Valdedor/GachaAdButtonMenu", Obj("GachaAdButtonMenu", null, typeof(RectTransform), typeof(MeshButton)));
			// Its two buttons sit one level down, under a child named GameObject.
			var gift = Obj("FreeGiftDoubleButton", null, typeof(RectTransform));
			var panel = Obj("GameObject", gift.transform, typeof(RectTransform)).transform;
			Obj("back", panel, typeof(RectTransform), typeof(MeshButton));
			Obj("DoubleButton", panel, typeof(RectTransform), typeof(MeshButton));
			Resources.Register("Valdedor/FreeGiftDoubleButton", gift);
			Resources.Register("Valdedor/MissionAdButton", Obj("MissionAdButton", null, typeof(RectTransform), typeof(MeshButton)));
			Resources.Register("CharacterResource", Obj("CharacterResource", null));
			// Both upsell stands come from the same builder and differ only in product id, offer
			// state and offset.
			Resources.Register("Upsells/DogOnesie", Upsell("DogOnesie", "packs.onesie.dog", InGameUpsellState.OnesiePack, new Vector3(-2, 0, 4)));
			Resources.Register("Upsells/Moneybags", Upsell("Moneybags", "character.moneybags", InGameUpsellState.Moneybags, new Vector3(-2, 0, 0)));
		}
	}

	// An offer stand: the button that opens it, and its menu to buy or close.
	static GameObject Upsell(string name, string product, InGameUpsellState offer, Vector3 offset)
	{
		// Both offers use OnesieUpsell, parentless like every registered template.
		var stand = Add<OnesieUpsell>(name, null);
		stand.productName = product;
		stand.offer = offer;
		stand.offset = offset;
		// The stand button opens it; Buy and Close sit in zoomedInMenu.
		stand.standButton = Button("Upsell", stand.transform, stand, "Open").gameObject;
		stand.zoomedInMenu = Obj("ZoomedInMenu", stand.transform, typeof(RectTransform)).transform;
		Button("Buy", stand.zoomedInMenu, stand, "Buy");
		Button("Close", stand.zoomedInMenu, stand, "Close");
		return stand.gameObject;
	}

	// What a fresh start of the program has: no singletons left from a scene built before.
	static void ResetStatics()
	{
		// Private statics are cleared through reflection; each name must match its field, because
		// GetField returns null for a missing one and the call then throws.
		typeof(Inventory).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(GlobalReferences).GetField("__instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(World).GetField("s_worlds", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(Translations).GetField("s_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		// Marked as not initialised, and the provider list is emptied in place rather than
		// replaced.
		typeof(SteppyAds).GetField("mIsInitalised", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		((List<SteppyAds.AdProvider>)typeof(SteppyAds).GetField("mProviders", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		// Mission's singleton is replaced with a new instance rather than cleared.
		typeof(Mission).GetProperty("Instance").SetValue(null, new Mission());
		((List<AssetPool>)typeof(AssetPool).GetField("s_pools", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		((List<ScreenChangeReciever>)typeof(ScreenChangeReciever).GetField("s_recievers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		// Width and height go back to -1, a size no screen has.
		typeof(ScreenChangeReciever).GetField("s_width", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -1);
		typeof(ScreenChangeReciever).GetField("s_height", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, -1);
		typeof(OnesieUpsell).GetField("s_onesieStand", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(OnesieUpsell).GetField("s_opened", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		// InAmount is a float, so the value is written as 0f.
		typeof(OnesieUpsell).GetProperty("InAmount").SetValue(null, 0f);
		typeof(CostumeUpsell).GetField("s_stand", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		MainCamera.overrideCameraState = new CameraState();
		Game.scorePopupPool = null;
		// All these clocks are float fields; SetValue with a boxed 0f would throw on a field of
		// any other type.
		foreach (var clock in new[] { "s_currentDebugUnscaledTime", "s_realStoredUnscaledTime", "s_prevUpdateTime", "s_currentUpdateTime", "s_prevFixedUpdateTime", "s_currentFixedUpdateTime", "blockInputUntilTime" })
		{
			typeof(Game).GetField(clock, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
		}
	}

	// A child object; its components are added once it is in place, so that none wakes early.
	static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		// A RectTransform has to come with the object, so it goes to the constructor and the loop
		// below skips it.
		bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
		var go = new GameObject(name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
		// false keeps the new object's local values as they are; a null parent leaves it at the
		// top level.
		go.transform.SetParent(parent, false);
		foreach (var type in components)
		{
			if (type != typeof(RectTransform))
			{
				go.AddComponent(type);
			}
		}

		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		// Builds an object holding only T and returns that component.
		return Obj(name, parent, typeof(T)).GetComponent<T>();
	}

	static FontRenderer Text(string name, Transform parent, TranslationReference key = null)
	{
		var text = Add<FontRenderer>(name, parent);
		// The key defaults to null and is stored as given.
		text.translationKey = key;
		return text;
	}

	static GameObject Canvas(string name, Transform parent)
	{
		var canvas = Obj(name, parent, typeof(RectTransform), typeof(SizeCanvasToAspectRatio));
		// Every canvas gets a baseSize of 20 for SizeCanvasToAspectRatio.
		canvas.GetComponent<SizeCanvasToAspectRatio>().baseSize = 20;
		return canvas;
	}

	static GameObject Named(string uiName, Transform parent, params Type[] components)
	{
		// The object name doubles as uiName; extra components go on after NamedUIElement.
		var go = Obj(uiName, parent, typeof(RectTransform), typeof(NamedUIElement));
		go.GetComponent<NamedUIElement>().uiName = uiName;
		foreach (var type in components)
		{
			go.AddComponent(type);
		}

		return go;
	}

	static MeshButton Button(string name, Transform parent, UnityEngine.Object target, string method, params object[] args)
	{
		// A fresh RectTransform object, turned into a button by Wire.
		return Wire(Obj(name, parent, typeof(RectTransform)), target, method, args);
	}

	// Makes the object a button whose onClick calls target.method(args).
	static MeshButton Wire(GameObject go, UnityEngine.Object target, string method, params object[] args)
	{
		// MeshButton and ButtonCall sit on the same object; args are kept as passed, or an empty
		// array when none are given.
		var button = go.AddComponent<MeshButton>();
		var call = go.AddComponent<ButtonCall>();
		call.target = target;
		call.method = method;
		call.args = args;
		return button;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, AnyInstance).SetValue(target, value);
	}

	// Gives each still-empty object field of the component a plain child object (named after the
	// field) holding what the field needs; skip names the fields whose null is the scene's answer.
	static void FillEmpty(Component c, params string[] skip)
	{
		// Only public instance fields are considered.
		foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			var type = f.FieldType;
			// Fillable means a GameObject field or a concrete Component type; fields already set,
			// skipped by name or marked NonSerialized are left alone.
			bool fillable = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract);
			if (!fillable || f.GetValue(c) != null || Array.IndexOf(skip, f.Name) >= 0 || f.IsDefined(typeof(NonSerializedAttribute)))
			{
				continue;
			}

			// The child is named after the field with its first letter upper-cased, so
			// confettiPrefab would give ConfettiPrefab; GameObject and Transform fields get a bare
			// object, since every object already has a Transform, and any other type gets one
			// component of the field's type.
			var go = Obj(char.ToUpper(f.Name[0]) + f.Name.Substring(1), c.transform, type == typeof(GameObject) || type == typeof(Transform) ? Type.EmptyTypes : new[] { type });
			// A GameObject field gets the object itself and any other field gets the component, so
			// a Transform field gets the child's transform.
			f.SetValue(c, type == typeof(GameObject) ? go : (object)go.GetComponent(type));
		}
	}
}
