/*
 * Drives the game's menu and end-of-run button layer. Start binds each registered named UI element
 * to static methods looked up by name, for click handling, visibility, minimum display time and
 * animation speed. After that, each call to UpdateUnscaled animates every bound element toward its
 * wanted visibility and then runs the end-game pass. ResetMenuButtons runs once per run end: it
 * picks the revive, double-coins, badge, upload and offer buttons and writes the choices into
 * shared flags and timers. The per-frame pass reads those flags and timers to count down menus,
 * slide button groups, queue and play ads, and schedule ad fetches. Ad SDK callbacks come back
 * through the two listener methods, which update the same watching and mute flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Assertions;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

/// <summary>
/// The class has no Update method, so its per-frame work runs only when something calls
/// UpdateUnscaled.
/// </summary>
public class MainButtons : MonoBehaviour
{
	/// <summary>
	/// Maps a 0..1 visibility to X scale. The Y curve is reused for the special-buttons strip, and
	/// both curves shape the upload canvas.
	/// </summary>
	public AnimationCurve scaleCurveX;
	public AnimationCurve scaleCurveY;
	public AnimationCurve lookAtCameraCurve;
	/// <summary>
	/// Evaluated at 1 - visibility, so a hiding element moves further along its offset as it
	/// shrinks.
	/// </summary>
	public AnimationCurve positionOffsetCurve;
	/// <summary>
	/// Maps uploadCanvasInAmount to progress along the quarter-circle arc the upload canvas travels
	/// on screen.
	/// </summary>
	public AnimationCurve uploadCanvasArcAmountCurve;
	public Transform mainMenuCanvas;
	/// <summary>
	/// Counts games ended while a limited offer runs. The offer button appears when this value
	/// modulo 15 is 0 or 1, and the count resets to 0 once no offer is running.
	/// </summary>
	int limitedOfferGamesRunningTotal;
	
	bool shouldShowSetReminderMenuVar;
	/// <summary>
	/// Any null ButtonState field whose name is an element name plus "State" is filled by
	/// reflection in Start.
	/// </summary>
	public ButtonState SetReminderMenuState;

	public ButtonState ReviveMenuState;
    public ButtonState DoubleCoinsMenuState;
	public ButtonState ProcessingState;
	public ButtonState BadgeUnlockMenuState;
	public ButtonState UnpauseState;

	/// <summary>
	/// Seconds left on the countdown. Any value above zero is what makes shouldShowReviveMenu true,
	/// so zeroing it closes the menu.
	/// </summary>
	float reviveMenuTimer;
    float doubleCoinsMenuTimer;
	public NumericCounter reviveMenuCounter;
	public Image reviveMenuRadialCounter;
	public FontRenderer reviveCost;
    public FontRenderer doubleCoinsNumber;
    public Image doubleCoinsRadialCounter;
    public NumericCounter doubleCoinsCounter;
    public BadgeSelectMenu badgeSelectMenu;
	public BadgeUnlockUI badgeUnlockPreview;

	public const float timeToScale = 0.5f;
	public const float timeItTakesToScaleOut = 0.2f;

	/// <summary>
	/// One entry per named element that has a visibility method. UpdateButtonStates walks this list
	/// each frame in order.
	/// </summary>
	public List<ButtonState> buttonTransforms = new List<ButtonState>();

	/// <summary>
	/// NonSerialized keeps Unity from saving it, so each instance starts empty and Start sees only
	/// what was added at runtime.
	/// </summary>
	[NonSerialized]
	public List<NamedUIElement> namedUIElements = new List<NamedUIElement>();

	/// <summary>
	/// Countdown lengths in seconds. ResetMenuButtons sets the revive one to 8, or to 5 once the
	/// revive option has been shown more than once.
	/// </summary>
	float totalReviveCountDownTime = 5f;
    float totalDoubleCoinsCountDownTime = 5f;

	public MeshButton watchAdButton;
	public MeshButton freeGiftButton;
	public MeshButton holidayGiftButton;
	public MeshButton leaderboardButton;
	public MeshButton worldSelectButton;
	public HolidayMenu holidayMenu;
	public FontRenderer holidayText;
	public FontRenderer timeTillFreeGiftText;
	public FontRenderer timeTillFreeGiftReminderText;
	CachedTimeSpanString timeTillFreeGiftText_cachedTimeSpanString;
    public FontRenderer coinsToGoText;
	public FontRenderer coinsEarnedFromAdText;
	public FontRenderer coinsEarnedFromAdNumberText;
	public MeshButton winAPrizeButton;
	public MeshButton uploadButton;
	public MeshButton buyBadgeButton;
	public RecordGameplay gameplayRecorder;
	public MeshButton worldReminderButton;
	public MeshButton costumeReminderButton;

	public GameObject limitedTimeOfferContainer;
	public FontRenderer limitedTimeOfferTitleText;
	public FontRenderer limitedTimeOfferButtonText;
	public RectTransform uploadCanvas;

	public GameObject[] reviveFromCoinsObjects;
	public GameObject[] reviveFromVideoObjects;
	public DeliveryTruck deliveryTruck;
	public DeliveryTruck deliveryTruck1;

	public GameObject confettiPrefab;

	public RectTransform specialButtons;
	/// <summary>
	/// Queued ad requests. The ad plays only after the special and bottom buttons have fully slid
	/// out and the camera has arrived.
	/// </summary>
	bool hideButtonsAndWatchIncentivisedAd = false;
	bool hideButtonsAndWatchInterstitialAd = false;

	/// <summary>
	/// Set by WatchAdForRevive during play. ResetMenuButtons turns it into a queued incentivised ad
	/// marked as being for a revive.
	/// </summary>
	bool watchAdAtEndOfGame;
	/// <summary>
	/// Starts at -100 so the five-second window in isWatchingAd is already over at launch.
	/// </summary>
	float showedAdAtTime = -100f;
	/// <summary>
	/// Unscaled time of the last ad reward, or -1 for none. It is static, so every instance shares
	/// it.
	/// </summary>
	static float earnedCoinAdCoinsAtTime = -1f;
	
	/// <summary>
	/// Purpose flags that SuccessfullyWatchedAd reads to pick the reward and the analytics event,
	/// and then clears.
	/// </summary>
	bool adWatchIsForRevive = false;
	bool adIsForDoubleCoins = false;
	bool adWatchIsForCoin = false;

	/// <summary>
	/// Backing fields for the watching and mute properties below. The property setters also clear
	/// the mute flag whenever watching ends.
	/// </summary>
	bool __isWatchingIncentivisedAd = false,
		__isWatchingInterstitialAd = false,
		__shouldMuteSoundForAd = false;
	/// <summary>
	/// Next time to ask the SDK to fetch each ad type. UpdateEndGameButtons skips a schedule whose
	/// Ticks value is zero.
	/// </summary>
	System.DateTime callFetchIncentivisedAtTime = new System.DateTime(0L);
	System.DateTime callFetchInterstitialAtTime = new System.DateTime(0L);
	/// <summary>
	/// Coin total at the last ResetMenuButtons. Used for the prize-button choice and for showing
	/// that button mid-menu once coins rise.
	/// </summary>
	int coinsAtMainMenuReset;
	bool hasWatchedAdSinceReset = false;
	public const int coinsNeededForNextPrize = 100;
	public const int coinsEarnedFromNextAd = 20;
	int resetMenuButtonsInGames;
	/// <summary>
	/// When set, the bottom buttons start hidden and wait for the conditions checked in
	/// UpdateEndGameButtons.
	/// </summary>
	bool delayBottomButtons;

	bool shouldshowUploadCanvasVar = false;
	/// <summary>
	/// 0..1 slide-in progress of the upload canvas, advanced each frame in UpdateEndGameButtons.
	/// </summary>
	float uploadCanvasInAmount;

	/// <summary>
	/// Reads through Game.Instance, so it is only usable once the game object holds this component.
	/// </summary>
	public static MainButtons Instance
	{
		get { return Game.Instance.mainButtons; }
	}

	static Game game
	{
		get { return Game.Instance; }
	}

	/// <summary>
	/// Checks run in order and the first match wins. An active recording therefore keeps the world
	/// undarkened even while the reminder or revive menus are visible.
	/// </summary>
	public bool shouldDarkenWorld
	{
		get
		{
            if (DebugOptions.NoEndGameButtons && Game.Instance.currentCameraLerpBetweenInGameAndMenu > 0.5f) return true;

			if (gameplayRecorder != null && gameplayRecorder.IsRecording) return false;
			if (Utils.IsVisible(SetReminderMenuState)) return true;
            if (Utils.IsVisible(ReviveMenuState) || Utils.IsVisible(DoubleCoinsMenuState) || Utils.IsVisible(BadgeUnlockMenuState)) return true;
			if (hideButtonsAndWatchInterstitialAd || isWatchingInterstitialAd) return true;
			return uploadCanvasInAmount > 0f && Game.Instance.menuState == MenuState.Menu && mainMenuCanvas.gameObject.activeInHierarchy;
		}
	}

	public bool isUploadCanvasFullyUp
	{
		get { return uploadCanvasInAmount >= 1f && shouldShowUploadCanvas;; }
	}

	/// <summary>
	/// Zeroing the timer makes shouldShowReviveMenu false, and the end-game pass then ends the game
	/// on its next run.
	/// </summary>
	public void SkipReviveMenuPressed()
	{
		if (CanPressEndGameButton) reviveMenuTimer = 0;
	}

    public void SkipDoubleCoinsMenuPressed()
    {
		if (CanPressEndGameButton) doubleCoinsMenuTimer = 0;
    }

	/// <summary>
	/// Clears the badge override index so the badge menu stops showing the badge unlocked this run.
	/// </summary>
	public void SkipBadgeUnlockMenuPressed()
	{
		if (CanPressEndGameButton)
		{
			shouldShowBadgeMenu = false;
			badgeSelectMenu.overrideIndex = -1;
		}
	}

	/// <summary>
	/// One continue input does only the first action that applies: it shortens the revive or
	/// double-coins countdown, dismisses the upload canvas, or restarts. Nothing happens while an
	/// ad is queued or playing.
	/// </summary>
	public void ContinueButtonPressed()
	{
		if (isWatchingAd || hideButtonsAndWatchAd) return;

		if (reviveMenuTimer > 0f)
		{
			// Each press takes one second off the countdown, and only once the menu is fully
			// visible. From 4.6 s a press leaves 3.6 s.
			if (ReviveMenuState != null && ReviveMenuState.visibility >= 1f) reviveMenuTimer--;
		}
        else if (doubleCoinsMenuTimer > 0f)
        {
			if (DoubleCoinsMenuState != null && DoubleCoinsMenuState.visibility >= 1f) doubleCoinsMenuTimer--;;
        }
		else if (shouldShowUploadCanvas)
		{
			// The canvas can only be dismissed once it is more than halfway in. Dismissing it also
			// tells the recorder not to upload.
			if (uploadCanvasInAmount > 0.5f)
			{
				shouldShowUploadCanvas = false;
				if (gameplayRecorder != null) gameplayRecorder.DontUpload();
			}
		}
		else if (CanPressEndGameButton && Game.Instance.HasPlayerDied && specialButtonsInAmount > 0.5f && Game.Instance.timeSincePlayerLastDied > 0.4f && Game.Instance.IsInGameplay && bottomButtonsInAmount >= 1f)
		{
			RestartGame();
		}
		
	}

    /// <summary>
    /// Switches the menu state to gameplay before reloading the scene.
    /// </summary>
    public void RestartGame()
    {
        Game.Instance.menuState = MenuState.Gameplay;
        game.ReloadScene();
    }

    /// <summary>
    /// Opens character select, set to start on the first most-locked character.
    /// </summary>
    public void ShowLimitedOfferPressed()
    {
        CharacterTurnTable.Instance.startOnFirstMostLockedCharacter = true;
        Game.Instance.IsInCharacterSelect = true;
    }

	/// <summary>
	/// Always false in the demo build, whatever the stored flag holds.
	/// </summary>
	public bool shouldShowSetReminderMenu
	{
		get { return Game.IsDemo ? false : shouldShowSetReminderMenuVar; }
        set { shouldShowSetReminderMenuVar = value; }
	}

	public void NoToSetReminder()
	{
		shouldShowSetReminderMenu = false;
		Inventory.Instance.RemindersEnabled.Bool = false;
	}
	public void YesToSetReminder()
	{
		shouldShowSetReminderMenu = false;
		Inventory.Instance.RemindersEnabled.Bool = true;
	}
	

	/// <summary>
	/// Clears the focus history so end-game focus starts fresh when the buttons come back. Logs the
	/// coin count, then opens the launcher select.
	/// </summary>
	public void WinAPrizeButtonPressed()
	{
        if (endGameButtonsFocusser != null) endGameButtonsFocusser.ClearHistoryBeforeNextEnable();

        Analytics.CustomEvent("prizeMachineOpened", new Dictionary<string, object>() { { "coinsBefore", Inventory.Instance.Coins.Value } });

        Game.Instance.IsInLauncherSelect = true;
		Yodo1AdManager.instance.refreshGachaAdButton();
	}

    public void BuyABadgeButtonPressed()
    {
        Game.Instance.IsInBadgeSelect = true;
        badgeSelectMenu.showFirstAffordable = true;
    }

	public void ModeSelectButtonPressed()
	{
		Analytics.CustomEvent("worldSelectButtonPressed", new Dictionary<string,object>() { {"coins", Inventory.Instance.Coins.Value}});
		Inventory.Instance.HasSeenModeSelectButton.Bool = true;
		Game.Instance.IsInWorldSelect = true;
	}

	/// <summary>
	/// True while the inventory reports that the purchase UI cannot be interacted with.
	/// </summary>
	public static bool ProcessingShouldBeVisible()
	{
		return !Inventory.Instance.canInteractWithPurchaseUI;
	}


	
	public static bool CharacterSlicesUnlockedCounterShouldBeVisible()
	{
		return Game.Instance.worldSelectMenuAmount <= 0.01f && !Game.Instance.IsInWorldSelect;
	}

	/// <summary>
	/// Returns a fixed speed of 4 per second whichever way the counter is moving, so a full fade
	/// takes 0.25 s.
	/// </summary>
	public static float CharacterSlicesUnlockedCounterAnimationSpeed(bool shouldBeVisible)
	{
		return 4f;
	}

	/// <summary>
	/// Only during plain gameplay with no menu, no upsell showing, the player alive and no
	/// countdown this game.
	/// </summary>
	public static bool TutorialAnimationShouldBeVisible()
	{
		if(Game.Instance.inGameMenuState != InGameMenuState.None)return false;
		if( OnesieUpsell.InAmount > 0f ) return false;
		if(Game.Instance.HasPlayerDied)return false;
		
		if(Game.Instance.IsInGameplay && !Game.Instance.ShouldShowCountDownTimerThisGame)
		{
			// Shown while the player is within 2 units past the score start distance in a world
			// that forces the tutorial.
			if(Game.Instance.GetDistanceForWorldPosition(BiPed.InstancePos.z ) <World.Instance.scoreStartDistance + 2 && World.Instance.forceTutorialAtStart)return true;
			// Also shown if the player has not started stepping 2.5 s after the reset.
			if(!Game.Instance.HasPlayerStartedStepping && Game.Instance.unscaledTimeSinceReset > 2.5f )return true;
		}

		return false;
	}
	/// <summary>
	/// Shown once 0.5 s have passed since the reset, for as long as the player has not started
	/// stepping.
	/// </summary>
	public static bool WorldSwitchShouldBeVisible()
	{
		if(Game.Instance.inGameMenuState != InGameMenuState.None)return false;
		if( OnesieUpsell.InAmount > 0f ) return false;
		if(Game.Instance.HasPlayerDied)return false;
		
		if(Game.Instance.IsInGameplay && !Game.Instance.HasPlayerStartedStepping && Game.Instance.unscaledTimeSinceReset > 0.5f)return true;

		return false;
	}
	
	/// <summary>
	/// Hidden while 15 or more collected coins are still in flight, so the menu waits for the coin
	/// animation.
	/// </summary>
	public static bool SetReminderMenuShouldBeVisible()
	{
		return Instance.shouldShowSetReminderMenu && Instance.mainMenuCanvas.gameObject.activeSelf && Game.Instance.totalNumberOfTransientCollectedCoinEntities < 15;
	}

	/// <summary>
	/// Besides the countdown, the player must be dead. The element also stops being wanted 10 s
	/// after death.
	/// </summary>
	public static bool ReviveMenuShouldBeVisible()
	{
		return Instance.shouldShowReviveMenu && Game.Instance.HasPlayerDied && Game.Instance.timeSincePlayerLastDied < 10f;
	}

    public static bool DoubleCoinsMenuShouldBeVisible()
    {
        return Instance.shouldShowDoubleCoinsMenu && Game.Instance.HasPlayerDied && Game.Instance.timeSincePlayerLastDied < 10f;
    }

	public static bool BadgeUnlockMenuShouldBeVisible()
	{
		return Instance.shouldShowBadgeMenu && Game.Instance.HasPlayerDied;
	}

	public static bool ScoreShouldBeVisible()
	{
		return Game.Instance.inGameMenuState == InGameMenuState.None;

	}

	public static float TapOnCharacterAnimationSpeed(bool shouldBeVisible)
	{
		return 10000f;
	}

	public static bool NewBestShouldBeVisible()
	{
		return Score.Instance.shouldShowNewBest;
	}
	
	/// <summary>
	/// True for 2 s after an ad reward. The -1 sentinel fails the first test.
	/// </summary>
	public static bool CoinsEarnedFromAdShouldBeVisible()
	{
		return earnedCoinAdCoinsAtTime >= 0f && Game.unscaledTime - earnedCoinAdCoinsAtTime < 2f;
	}
	
	public static bool UnpauseShouldBeVisible()
	{
		return Game.Instance.IsPaused;
	}
	
	public static bool PauseShouldBeVisible()
	{
		return Game.Instance.CanPause;
	}
	
	
	public void LeaderboardsPressed()
	{
		if (!Game.IsDemo)
		{
			Leaderboards.ShowUI();
		}
	}
	
	public void RestorePurchases()
	{
	}

	public void PrivacyPolicyPressed()
	{
		Application.OpenURL("https://policy.example/privacy-policy");
	}
	
	/// <summary>
	/// Does nothing in the demo. For two specific handles it sets a matching inventory unlock item
	/// to 1 before opening the profile page.
	/// </summary>
	public void FollowOnTwitter(string handle)
	{
		if (Game.IsDemo) return;
		
		if (handle == "dev_handle_a")
		{
			Inventory.Instance.GetItem("unlock.dev_a", 0).Value = 1;
		}

		if (handle == "dev_handle_b")
		{
			Inventory.Instance.GetItem("unlock.dev_b", 0).Value = 1;
		}

		Application.OpenURL("https://twitter.com/"+handle);
	}

    public int currentReviveScoreCost { get { return GetReviveCoinCostForScore(Score.effectiveScore); } }

	/// <summary>
	/// Costs 40 coins up to a score of 149, then 20 more per full 50 points above 100. For a score
	/// of 260: (260 - 100) / 50 = 3 in integer division, so 40 + 60 = 100.
	/// </summary>
	public int GetReviveCoinCostForScore(int score)
	{
		return 40 + 20 * (Mathf.Max(0, score - 100) / 50);
	}
	
	/// <summary>
	/// The looked-up name is the prefix plus the delegate type's name. For example, "ReviveMenu"
	/// with ShouldBeVisible gives "ReviveMenuShouldBeVisible", which matches the static method in
	/// this class.
	/// </summary>
	T GetDelegateWithName<T>(string prefixName) where T : class
	{
		return Utils.GetStaticDelegateWithName<T>(GetType(), prefixName + typeof(T).Name);
	}
	
	/// <summary>
	/// Must run before the first UpdateUnscaled, because it builds buttonTransforms and fills the
	/// ButtonState fields that other methods read.
	/// </summary>
	void Start()
	{
		timeTillFreeGiftText_cachedTimeSpanString.translation = Strings.SpecialDeliveryReadyIn;
		bottomButtonsInAmount = 1f;

		if (!Game.IsDemo)
		{
			// The demo build registers no ad callbacks, so both watching flags stay false there.
			SteppyAds.SetIncentivisedDisplayListener(IncentivisedAdListener);
			SteppyAds.SetInterstitialDisplayListener(InterstitialAdListener);
		}
		// The first fetch of each ad type is scheduled 5 s after start.
		callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(5.0);
		callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(5.0);

		// All end-game buttons start inactive. ResetMenuButtons decides which to show when a run
		// ends.
		freeGiftButton.gameObject.SetActive(false);
		holidayGiftButton.gameObject.SetActive(false);
		watchAdButton.gameObject.SetActive(false);
		winAPrizeButton.gameObject.SetActive(false);
		buyBadgeButton.gameObject.SetActive(false);
		worldReminderButton.gameObject.SetActive(false);
		costumeReminderButton.gameObject.SetActive(false);
		limitedTimeOfferContainer.SetActive(false);

		// On TV the world select button no longer responds to a key.
		if (worldSelectButton != null && Game.isTV) worldSelectButton.respondToKey = KeyCode.None;

		foreach (var namedUIElement in namedUIElements)
		{
			Transform t = namedUIElement.transform;
			string name = namedUIElement.uiName;
			
			// An element gets a click listener only if it has both a MeshButton and a pressed
			// method with its name.
			var buttonPressed = GetDelegateWithName<ButtonPressed>(name);
			var meshButton = t.GetComponent<MeshButton>();
			if (buttonPressed != null && meshButton != null) meshButton.onClick.AddListener(() => buttonPressed());

			// Elements with no visibility method are left out of buttonTransforms and are never
			// animated here.
			var visibilityCheck = GetDelegateWithName<ShouldBeVisible>(name);

			if (visibilityCheck != null)
			{
				var state = new ButtonState();
				state.transform = t;
				state.defaultScale = state.transform.localScale;
				state.visibility = 0f;
				state.visibilityCheck = visibilityCheck;
				state.minimalVisibilityTimeCheck = GetDelegateWithName<MinimalVisibilityTime>(name);
				state.animationSpeedCheck = GetDelegateWithName<AnimationSpeed>(name);
				state.namedUIElement = namedUIElement;
				buttonTransforms.Add(state);

				// Fills the public ButtonState field called name + "State" only if it is still
				// null, so when two elements share a name the first one keeps the field.
				foreach (FieldInfo fieldInfo in typeof(MainButtons).GetFields())
				{
					if (fieldInfo.FieldType.Equals(typeof(ButtonState)) && fieldInfo.Name == name + "State" && fieldInfo.GetValue(this) == null)
					{
						fieldInfo.SetValue(this, state);
					}
				}
			}
		}

		// A 100 s step moves every visibility straight to its target. With the default speed of 2
		// per second the step is 200, so the layout starts settled with no animation.
		UpdateButtonStates(100f);
	}

	/// <summary>
	/// Appearing takes 0.5 s (speed 2 per second). Disappearing takes 0.2 s (speed 5 per second).
	/// </summary>
	public static float DefaultAnimationSpeed(bool shouldBeVisible)
	{
		return 1f / (shouldBeVisible ? timeToScale : timeItTakesToScaleOut);
	}
	
	public void UpdateUnscaled()
	{
		UpdateButtonStates(Game.unscaledDeltaTime);
	}

	/// <summary>
	/// dt is scaled by each element's speed and applied as a linear step, so a call with a huge dt
	/// snaps every element to its target.
	/// </summary>
	public void UpdateButtonStates(float dt)
	{
		using (ProfilerBlock.Start("UpdatingButtons"))
		{
			for (int i = 0; i < buttonTransforms.Count; i++)
			{
				ButtonState state = buttonTransforms[i]; 
				bool shouldBeVisible = state.visibilityCheck();

				float minimalVisibilityTime = 0f;

				if (state.minimalVisibilityTimeCheck != null)
				{
					minimalVisibilityTime = state.minimalVisibilityTimeCheck();
				}

				// A minimum display time only starts while the element is wanted and still fully
				// hidden. Until that deadline passes it stays wanted even if its check turns
				// false, so with 1.5 s a flicker still shows for 1.5 s.
				if (minimalVisibilityTime > 0f)
				{
					if (shouldBeVisible && state.visibility == 0f)
					{
						state.ensureVisibleUntilTime = Game.unscaledTime + minimalVisibilityTime;
					}

					if (Game.unscaledTime < state.ensureVisibleUntilTime)
					{
						shouldBeVisible = true;
					}
				}
				
				float animationSpeed;
				
				if (state.animationSpeedCheck != null)
				{
					animationSpeed = state.animationSpeedCheck(shouldBeVisible);
				}
				else
				{
					animationSpeed = DefaultAnimationSpeed(shouldBeVisible);
				}
				
				float previousVisibility = state.visibility;
				// At the default speed of 2 and dt = 0.1, a showing element goes from 0.4 to 0.6
				// this frame.
				state.visibility = Mathf.MoveTowards(state.visibility, shouldBeVisible ? 1f : 0f, dt * animationSpeed);
				
				// True only when the element was fully visible and still is. The position is then
				// re-captured and no offset is applied.
				bool stayedFullyVisible = (previousVisibility == 1f && state.visibility == 1f);
				
				if (state.visibility > 0)
				{
					// The rest position is taken on the first visible frame and again on every
					// fully visible frame. Layout changes made while the element is shown become
					// its new base.
					if (!state.hasSetInitialPosition || stayedFullyVisible)
					{
						state.hasSetInitialPosition = true;
						state.initialPosition = state.transform.localPosition;
					}
				}

				// Scale is the default scale multiplied per axis by the curve values, so a curve
				// value of 0 hides the element completely.
				Vector3 scaleForInAmount = GetScaleForInAmount(state.visibility);
				state.transform.localScale = Vector3.Scale(state.defaultScale, scaleForInAmount);
				
				// Only elements with a non-zero offset are moved, and only while appearing or
				// disappearing.
				if (state.hasSetInitialPosition && state.positionalOffsetWhenDissaperaing != Vector3.zero && !stayedFullyVisible)
				{
					state.transform.transform.localPosition = state.initialPosition + state.positionalOffsetWhenDissaperaing * positionOffsetCurve.Evaluate(1f - state.visibility); 
				}

				// An element at zero visibility is deactivated, so it stops rendering and taking
				// input.
				state.transform.gameObject.SetActive(state.visibility > 0);
			}
		}

		using (ProfilerBlock.Start("UpdatingEndGame"))
		{
			UpdateEndGameButtons();
		}
	}

	/// <summary>
	/// Evaluates the scale curves at the given 0..1 amount.
	/// </summary>
	public Vector3 GetScaleForInAmount(float inAmount)
	{
		Vector3 scaleForInAmount = Vector3.zero;

		scaleForInAmount.x = scaleCurveX.Evaluate(inAmount);
		scaleForInAmount.y = scaleCurveY.Evaluate(inAmount);
		// The z axis reuses the X curve, so depth scales the same way as width.
		scaleForInAmount.z = scaleCurveX.Evaluate(inAmount);
		return scaleForInAmount;
	}

    public float specialButtonsInAmount
    {
        private set; get;
    }

	/// <summary>
	/// Decides what the upload button does: Disabled in the demo build and Achievements otherwise.
	/// </summary>
	UploadButtonReplacementType uploadButtonReplacement
	{
		get
		{
			if (Game.IsDemo) return UploadButtonReplacementType.Disabled;
			
			return UploadButtonReplacementType.Achievements;
		}
	}

	public static bool ReplaceUploadWithAchievements
	{
		get
		{
			return true;		
		}
	}

	/// <summary>
	/// With Achievements it shows the achievements UI if signed in and otherwise starts a login.
	/// With Upload it raises the canvas and starts the recorder's upload.
	/// </summary>
	public void UploadButtonPressed()
	{
		
		switch (uploadButtonReplacement)
		{
		case UploadButtonReplacementType.Achievements:
			if (Leaderboards.IsAuthenticated)
			{
				Social.ShowAchievementsUI();
			}
			else
			{
				Leaderboards.AttemptLogin();
			}
			break;
		case UploadButtonReplacementType.Settings:
			Game.Instance.IsInSettings = true;
			break;
		case UploadButtonReplacementType.Upload:
		{
            if (!shouldShowUploadCanvas)
            {
                shouldShowUploadCanvas = true;
            }
            gameplayRecorder.Upload();
        }
			break;
		}
	}

	/// <summary>
	/// Logs the tap to analytics, then runs the gated overload below.
	/// </summary>
	public void OpenFreeGift()
	{
		Analytics.CustomEvent("freeGift", new Dictionary<string, object>() { { "coinsBefore", Inventory.Instance.Coins.Value } });
		
		Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_GiftEndGame, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.CLICK, "1"}});
		Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_FreeGift, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.Endgame, Yodo1CurrentAnalytics.CLICK}});
		OpenFreeGift(false);
	}
	/// <summary>
	/// Normally needs a gift to be available and the camera on the menu. forceOpen skips both
	/// checks.
	/// </summary>
	public void OpenFreeGift(bool forceOpen)
	{
		if ((Inventory.CanOpenNextFreeGift && CanPressEndGameButton) || forceOpen)
		{
            if (endGameButtonsFocusser != null) endGameButtonsFocusser.ClearHistoryBeforeNextEnable();

            limitedTimeOfferContainer.SetActive(false);

			// Turning the truck off and back on restarts it, so it replays even when it is already
			// active.
			deliveryTruck.gameObject.SetActive(false);
			deliveryTruck.gameObject.SetActive(true);
			resetMenuButtonsInGames = 1;
		}
	}

	/// <summary>
	/// Same as the overload above but without the camera check, and it restarts the second delivery
	/// truck instead.
	/// </summary>
	public void Yodo1OpenFreeGift(bool forceOpen)
	{
		if (Inventory.CanOpenNextFreeGift || forceOpen)
		{
			if (endGameButtonsFocusser != null) endGameButtonsFocusser.ClearHistoryBeforeNextEnable();

			limitedTimeOfferContainer.SetActive(false);

			deliveryTruck1.gameObject.SetActive(false);
			deliveryTruck1.gameObject.SetActive(true);
			resetMenuButtonsInGames = 1;
		}
	}

	
	

	/// <summary>
	/// True while either ad type is queued behind the hiding buttons.
	/// </summary>
	bool hideButtonsAndWatchAd { get { return hideButtonsAndWatchIncentivisedAd || hideButtonsAndWatchInterstitialAd; } }

    /// <summary>
    /// End-game buttons respond only once the camera is more than 90% of the way from gameplay to
    /// the menu.
    /// </summary>
    public bool CanPressEndGameButton { get { return Game.Instance.currentCameraLerpBetweenInGameAndMenu > 0.9f; } }

	/// <summary>
	/// Queues an incentivised ad for coins. It plays only after the buttons have slid away in
	/// UpdateEndGameButtons.
	/// </summary>
	public void WatchAd()
	{
		if (SteppyAds.IsIncentivisedAvailable() && CanPressEndGameButton)
		{
			if (endGameButtonsFocusser != null) endGameButtonsFocusser.ClearHistoryBeforeNextEnable();

			hideButtonsAndWatchIncentivisedAd = true;
			adWatchIsForCoin = true;
			
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoCoin, Yodo1CurrentAnalytics.CLICK}});
		}
	}

	/// <summary>
	/// StartRevive runs only after the coin check passes, and the coins are taken only if it
	/// returns true. The cost is read from the current score both times.
	/// </summary>
	public void PayForRevive()
	{
		if (CanPressEndGameButton && Inventory.Instance.Coins.Value >= currentReviveScoreCost && BiPed.Instance.StartRevive())
		{
			Inventory.Instance.Coins.Value -= currentReviveScoreCost;
		}
	}

	/// <summary>
	/// Starts the revive at once. The ad itself is queued later, when ResetMenuButtons sees
	/// watchAdAtEndOfGame.
	/// </summary>
	public void WatchAdForRevive()
	{
		if (CanPressEndGameButton && Game.Instance.HasPlayerDied && BiPed.Instance.StartRevive())
		{
			watchAdAtEndOfGame = true;
			
			Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRevive, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.CLICK, "1"}});
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoRevive, Yodo1CurrentAnalytics.CLICK}});
		}
	}



    /// <summary>
    /// Queues an incentivised ad whose reward will be this run's collected coins.
    /// </summary>
    public void WatchAdForDoubleCoins()
    {
		if (CanPressEndGameButton && SteppyAds.IsIncentivisedAvailable())
        {
            hideButtonsAndWatchIncentivisedAd = true;
            adIsForDoubleCoins = true;
        }
    }

	/// <summary>
	/// Also true for 5 s after an ad was requested, so the buttons stay hidden before the SDK
	/// reports "show".
	/// </summary>
	public bool isWatchingAd { get { return __isWatchingInterstitialAd || __isWatchingIncentivisedAd || Game.unscaledTime - showedAdAtTime < 5f; } }
	public bool isWatchingIncentivisedAd
	{
		get { return __isWatchingIncentivisedAd; }
		// Ending a watch also clears the stored mute request.
		private set
		{
			__isWatchingIncentivisedAd = value;
			if (!value) shouldMuteSoundForAd = false;
		}
	}
	public bool isWatchingInterstitialAd
	{
		get { return __isWatchingInterstitialAd; }
		private set
		{
			__isWatchingInterstitialAd = value;
			if (!value) shouldMuteSoundForAd = false;
		}
	}
	/// <summary>
	/// Reading includes isWatchingAd, so sound stays muted during any ad or its 5 s grace window,
	/// whatever was last stored.
	/// </summary>
	public bool shouldMuteSoundForAd
	{
		get { return __shouldMuteSoundForAd || isWatchingAd; }
		set { __shouldMuteSoundForAd = value; }
	}

	/// <summary>
	/// Pays out and resets ad state after a completed incentivised ad. Base reward is 20 coins, or
	/// 40 with the coin doubler.
	/// </summary>
	void SuccessfullyWatchedAd()
	{
        int coinReward = coinsEarnedFromNextAd;
        if (Game.CoinDoublerOwned) coinReward *= 2;
        
        // A revive ad pays no coins, because the revive itself is the reward.
        if(adWatchIsForRevive)
        {
            coinReward = 0;
            adWatchIsForRevive = false;
			Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRevive, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.SUCCESS, "1"}});
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoRevive, Yodo1CurrentAnalytics.SUCCESS}});
        }

        if(adWatchIsForCoin)
        {
            adWatchIsForCoin = false;
	        Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoCoin, Yodo1CurrentAnalytics.SUCCESS}});
	        
        }

        // Checked last, so the double-coins reward replaces the base amount and the doubler. 75
        // coins collected this run gives 75.
        if(adIsForDoubleCoins)
        {
            coinReward = Game.Instance.thisGame.coinsCollected;
            adIsForDoubleCoins = false;
        }

        Inventory.Instance.AdsWatched.Value++;
		Inventory.Instance.TimeOfLastAdWatch.SetToNow();
		Inventory.Instance.WatchAdSeenCountSinceAvailable.Value = 0;

		watchAdButton.interactable = false;
		coinsEarnedFromAdText.numberToInsert = coinReward;
        coinsEarnedFromAdText.translationKey = Strings.CoinsEarnedFromAd;
		// Confetti and the flying coins start 4 units in front of the camera.
		Vector3 startPosition = MainCamera.InstanceTransform.TransformPoint(Vector3.forward * 4f);
        if (confettiPrefab != null)
        {
            Instantiate(confettiPrefab, startPosition, Quaternion.identity);
        }
		earnedCoinAdCoinsAtTime = Game.unscaledTime;
		if (coinReward > 0)
		{
			Game.Instance.AddCollectedCoin(startPosition, Quaternion.identity, Coin.Destination.CoinCounter_MainMenu, coinReward, 0.05f);
		}
		else
		{
			// With no coins, the timestamp is moved 3 s back so the 2 s label and the 2.25 s
			// button hide are already over. The 0.01 floor keeps it off the -1 "none" sentinel.
			earnedCoinAdCoinsAtTime = Mathf.Max(0.01f, earnedCoinAdCoinsAtTime - 3f);
		}
		// Hides the special buttons at once, without animation.
		specialButtonsInAmount = 0f;
		specialButtons.gameObject.SetActive(false);

		coinsEarnedFromAdNumberText.numberToInsert = coinReward;
        resetMenuButtonsInGames = 1;
	}

	/// <summary>
	/// Each state string is checked on its own, so a single call acts on every branch whose string
	/// matches.
	/// </summary>
	void InterstitialAdListener(string adState, string adTag)
	{
		if (adState.Equals("show"))
		{
			isWatchingInterstitialAd = true;
		}

		if (adState.Equals("failed"))
		{
			isWatchingInterstitialAd = false;
			shouldMuteSoundForAd = false;
		}

		if (adState.Equals("hide"))
		{
			isWatchingInterstitialAd = false;
			shouldMuteSoundForAd = false;
		}

		if (adState.Equals("available"))
		{
			// Once an interstitial is loaded, the next fetch is pushed a minute out. After a
			// failed fetch it retries in 10 s.
			callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(60.0);
		}

		if (adState.Equals("fetch_failed"))
		{
			callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(10.0);
		}

		if(adState.Equals("audio_starting"))
		{
			shouldMuteSoundForAd = true;
		}
		
		if(adState.Equals("audio_finished"))
		{
			shouldMuteSoundForAd = false;
		}
	}

	/// <summary>
	/// Same handling as the interstitial listener, plus the result states of a rewarded ad.
	/// </summary>
	void IncentivisedAdListener(string adState, string adTag)
	{
		Debug.Log("IncentivisedAdListener " + adState);

		
		if (adState.Equals("incentivized_result_complete"))
		{
			shouldMuteSoundForAd = false;
			
			// The reward and its analytics event are given only when the ad manager reports that
			// its own ad logic is not in use.
			if (!Yodo1AdManager.instance.isYodo1AdLogic())
			{
				Analytics.CustomEvent("watchedIncentivizedAd", new Dictionary<string,object>{{"rewardType", adWatchIsForRevive ? "revive" : "coins"}});
				SuccessfullyWatchedAd();
			}
			
			isWatchingIncentivisedAd = false;
		}

		if (adState.Equals("incentivized_result_incomplete"))
		{
			isWatchingIncentivisedAd = false;
		}

		if (adState.Equals("show"))
		{
			isWatchingIncentivisedAd = true;
		}

		if (adState.Equals("failed"))
		{
			isWatchingIncentivisedAd = false;
			shouldMuteSoundForAd = false;
		}

		if (adState.Equals("hide"))
		{
			isWatchingIncentivisedAd = false;
			shouldMuteSoundForAd = false;
		}

		if (adState.Equals("available"))
		{
			callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(60.0);
		}

		if (adState.Equals("fetch_failed"))
		{
			callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(10.0);
		}

		if(adState.Equals("audio_starting"))
		{
			shouldMuteSoundForAd = true;
		}
		
		if(adState.Equals("audio_finished"))
		{
			shouldMuteSoundForAd = false;
		}
	}

	/// <summary>
	/// Pushes the next fetch 30 s out, starts the 5 s watching window and requests mute before
	/// showing the ad.
	/// </summary>
	public void PlayIncentivisedAd()
	{
		if (incentivisedAdIsReady)
		{
			callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(30.0);
			showedAdAtTime = Game.unscaledTime;
			shouldMuteSoundForAd = true;
			SteppyAds.ShowIncentivised();
		}
	}

	/// <summary>
	/// Does nothing unless an interstitial is loaded. On showing one, it saves the time so later
	/// interstitial checks can use it.
	/// </summary>
	void PlayInterstitialAd ()
	{
		if(SteppyAds.IsInterstitialAvailable())
		{
			callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(60.0);
			showedAdAtTime = Game.unscaledTime;
			SteppyAds.ShowInterstitial();
			Inventory.Instance.TimeOfLastInterstitial.SetToNow();
			Inventory.Instance.TimeOfLastInterstitial.Save();
			shouldMuteSoundForAd = true;
			
			Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_Interstitial, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.SHOW, "1"}});
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.Interstitial , Yodo1CurrentAnalytics.SHOW+Yodo1CurrentAnalytics.Interstitial}});
		}
	}

	/// <summary>
	/// Returns false in the demo or when the promo is unavailable. The caller then falls back to an
	/// interstitial.
	/// </summary>
	bool PlayPromo(string name)
	{
		if (Game.IsDemo) return false;
		if (!SteppyAds.IsPromoAvailable(name)) return false;

		// A promo stamps the same last-interstitial time as an interstitial does.
		SteppyAds.ShowPromo(name);
		Inventory.Instance.TimeOfLastInterstitial.SetToNow();
		Inventory.Instance.TimeOfLastInterstitial.Save();

		return true;
	}

	/// <summary>
	/// Coins still flying toward the counter are left out. With 130 coins and 40 in flight it shows
	/// 90.
	/// </summary>
	int displayedCoins
	{
		get { return Inventory.Instance.Coins.Value - Game.Instance.transientCollectedCoinValue; }
	}

	int coinsShort { get { return coinsNeededForNextPrize - displayedCoins; } }

	bool incentivisedAdIsReady
	{
		get
		{
			if (Game.IsDemo) return false;
			return SteppyAds.IsIncentivisedAvailable();
		}
	}

	/// <summary>
	/// Ready when either the current promo or an interstitial is available.
	/// </summary>
	bool forcedAdIsReady
	{
		get
		{
			if (Game.IsDemo) return false;
			return (SteppyAds.IsPromoAvailable(SteppyAds.GetCurrentPromo()) || SteppyAds.IsInterstitialAvailable());
		}
	}
	
	
	public bool shouldShowUploadCanvas
	{
        get { return Game.IsDemo ? false : shouldshowUploadCanvasVar; }
		private set { shouldshowUploadCanvasVar = value; }
	}
	
	/// <summary>
	/// Setting it true starts the countdown at the current total, either 8 or 5 s. Setting it false
	/// zeroes the timer.
	/// </summary>
	public bool shouldShowReviveMenu
    { 
        get { return reviveMenuTimer > 0f; }
		set {
			reviveMenuTimer =  value ? totalReviveCountDownTime: 0f;
		}
    }

    /// <summary>
    /// Always false in the demo, though the timer is still set.
    /// </summary>
    public bool shouldShowDoubleCoinsMenu
    {
        get
        {
			if (Game.IsDemo) return false;
		
            return doubleCoinsMenuTimer > 0f;
        }
        set {
			doubleCoinsMenuTimer =  value ? totalDoubleCoinsCountDownTime: 0f;
		}
    }

	public bool shouldShowBadgeMenu
	{
		get; set;
	}

    /// <summary>
    /// Any of these blocks the bottom-button offers and the later upsells chosen in
    /// ResetMenuButtons.
    /// </summary>
    public bool shouldShowAnyUpsellsBeforeGameOver
	{
		get { return shouldShowUploadCanvas || shouldShowReviveMenu || shouldShowDoubleCoinsMenu || shouldShowBadgeMenu; }
	}

	bool requestReviewWhenCameraIsOnMenu = false;
	/// <summary>
	/// Runs at the end of a run and picks what the end-game screen offers. Order matters: each
	/// upsell is only tried if none before it has claimed the screen.
	/// </summary>
	public void ResetMenuButtons()
	{
		requestReviewWhenCameraIsOnMenu = false;

		if (Game.isTV)
		{
			// On TV, input is blocked each frame until the camera reaches the game-over view.
			disableInputUntilCameraReachesGameOverPos = true;
		}

		var inventory = Inventory.Instance;
		
		// The revive countdown gets 8 s while the revive option has been shown at most once, and 5
		// s after that.
		totalReviveCountDownTime = 8;
		
		if (inventory.ReviveOptionShowCount.Value > 1)
			totalReviveCountDownTime = 5;
		
		adWatchIsForRevive = false;
        delayBottomButtons = false;
        shouldShowUploadCanvas = false;
        shouldShowReviveMenu = false;
        shouldShowDoubleCoinsMenu = false;
		shouldShowBadgeMenu = false;

        inventory.GamesSinceShowedUploadCanvas.Value++;

		coinsAtMainMenuReset = inventory.Coins.Value;

		earnedCoinAdCoinsAtTime = -1f;


		// A 100-coin balance makes the prize affordable.
		bool hasCoinsForPrize = coinsAtMainMenuReset >= coinsNeededForNextPrize;
		bool wantsBuyBadge = CharacterBadgeProperty.Instance.CanAffordBadge;
		bool moarGifts = Inventory.CanOpenNextFreeGift && inventory.FreeGiftSeenCountSinceAvaiable.Value < 2;
		// Each button's choice starts from its current state. If an upsell claims the screen, the
		// offer block below is skipped and the buttons keep their previous states.
		bool shouldShowFreeGiftButton = freeGiftButton.gameObject.activeSelf;
		bool shouldShowAdButton = watchAdButton.gameObject.activeSelf;
		bool shouldShowWinAPrizeButton = winAPrizeButton.gameObject.activeSelf;
		bool shouldShowBuyBadgeButton = buyBadgeButton.gameObject.activeSelf;
		bool shouldShowWorldReminderButton = worldReminderButton.gameObject.activeSelf;
		bool shouldShowCostumeReminderButton = costumeReminderButton.gameObject.activeSelf;
		bool shouldShowLimitedOfferButton = limitedTimeOfferContainer.activeSelf;


		// The free ad button needs an ad ready, more than 2.5 minutes since the last ad, and at
		// least one prize purchase.
		bool freeAdIsAvailable = incentivisedAdIsReady && inventory.TimeOfLastAdWatch.TimeSince > TimeSpan.FromMinutes(2.5) && inventory.WinAPrizePurchaseCount > 0;


        // Revive is only offered on the first death of a run, and never for a checkpoint-reached
        // death. The debug option can force it.
        bool offerRevive = false;
		if (BiPed.Instance.numberOfRevives == 0)
		{
			inventory.BestScoreWithoutRevive.SetMax(Score.effectiveScore);
			offerRevive = World.Instance.reviveRule.CanRevive;
		}
        if (DebugOptions.ForceAlwaysShowReviveOption) offerRevive = true;
		if (BiPed.Instance.deathType == BiPed.DeathType.ReachedCheckpoint) offerRevive = false;

        if (endGameButtonsFocusser != null) endGameButtonsFocusser.ClearHistoryBeforeNextEnable();

        // A revive already started by watching an ad: the ad is queued now, marked as a revive so
        // it pays no coins, and the coin ad button is suppressed.
        if (watchAdAtEndOfGame)
		{
			offerRevive = false;
			freeAdIsAvailable = shouldShowAdButton = false;
			adWatchIsForRevive = true;
			hideButtonsAndWatchIncentivisedAd = true;
			watchAdAtEndOfGame = false;
		}
		// The menu appears if the player can pay for the revive or an ad is ready. Each payment
		// option's objects are shown only when that option works.
		if (offerRevive && BiPed.Instance.numberOfRevives == 0)
		{
			bool hasEnoughCoinsForRevive = Inventory.Instance.Coins.Value >= currentReviveScoreCost;
			bool canWatchAdForRevive = incentivisedAdIsReady;
			
			shouldShowReviveMenu = hasEnoughCoinsForRevive || canWatchAdForRevive;

			if (shouldShowReviveMenu)
			{
				inventory.ReviveOptionShowCount.Value++;
				inventory.LastShowedReviveOptionAtGameCount.Value = inventory.Games.Value;
				reviveMenuCounter.customDesiredValue = reviveMenuTimer;
				reviveMenuCounter.Reset();
				foreach (GameObject obj in reviveFromCoinsObjects)
				{
					obj.SetActive(hasEnoughCoinsForRevive);
					// Moves each coin-payment object to the front of its parent's children.
					obj.transform.SetSiblingIndex(0);
				}

				foreach (GameObject obj in reviveFromVideoObjects)
				{
					obj.SetActive(canWatchAdForRevive);
				}

				if (canWatchAdForRevive)
				{
					Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRevive, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.SHOW, "1"}});
					Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoRevive, Yodo1CurrentAnalytics.SHOW}});
				}
				
				reviveCost.SetActualText(currentReviveScoreCost.ToString());
			}
		}

		// A badge unlocked this run gets its own menu, but only if nothing else claimed the
		// screen.
		if (!shouldShowAnyUpsellsBeforeGameOver)
		{
			var unlockedBadge = CharacterBadgeProperty.Instance.UnlockedBadgeThisGame;

			if (unlockedBadge > 0)
			{
				badgeSelectMenu.overrideIndex = unlockedBadge;
				badgeUnlockPreview.SetBadge(unlockedBadge);
				shouldShowBadgeMenu = true;
			}
		}


        if (!shouldShowAnyUpsellsBeforeGameOver && BiPed.Instance.numberOfRevives == 0 && incentivisedAdIsReady && Game.Instance.thisGame.missionCompleted && !Game.Instance.thisGame.purchaseSuccessful)
        {
            InventoryItem item = Inventory.Instance.GetItem("doubleCoinsChance", 3);
            // Random.Range(0, 10) gives 0 to 9, so a stored value of 3 means a 30% chance. A miss
            // adds one (40% next time). A hit resets it to 2, and the increment below makes it 3.
            if (item.Value > UnityEngine.Random.Range(0, 10))
            {
                shouldShowDoubleCoinsMenu = true;


                doubleCoinsNumber.numberToInsert = Game.Instance.thisGame.coinsCollected;

                doubleCoinsCounter.customDesiredValue = doubleCoinsMenuTimer;
                doubleCoinsCounter.Reset();

                item.Value = 2;
            }

            item.Value++;
        }
			

		// The upload canvas is only considered while recording and with no other upsell.
		if (!shouldShowAnyUpsellsBeforeGameOver && gameplayRecorder.IsRecording)
		{
			if (Score.Instance.isNewBest && inventory.GamesSinceShowedUploadCanvas.Value > 5)
			{
				shouldShowUploadCanvas = true;
			}

			// After more than 40 games without the canvas, the score plus the extra games is
			// compared against the larger of 50 and the best score. Best 200, 50 games, score 145:
			// (145 + 10) / 200 = 0.775 > 0.75, so it shows.
			if (inventory.GamesSinceShowedUploadCanvas.Value > 40 && Mathf.InverseLerp(0, Mathf.Max(50, inventory.BestScore.Value), Score.Instance.score + (inventory.GamesSinceShowedUploadCanvas.Value - 40)) > 0.75f)
			{
				shouldShowUploadCanvas = true;
			}

			// A revive menu or the debug switch cancels the canvas.
			if (DebugOptions.NoEndGameButtons || shouldShowReviveMenu)
			{
				shouldShowUploadCanvas = false;
			}
		}

		// When the canvas is chosen, a store review is requested with a 40% chance once the camera
		// reaches the menu.
		if (shouldShowUploadCanvas)
		{
			if (Utils.RandomBool(0.4f))
			{
				requestReviewWhenCameraIsOnMenu = true;
			}
		}

		// The canvas is kept only when the button really uploads and the recorder holds a valid
		// recording.
		if (uploadButtonReplacement != UploadButtonReplacementType.Upload)
		{
			shouldShowUploadCanvas = false;
		}

		if (!gameplayRecorder.HasValidRecording)
		{
			shouldShowUploadCanvas = false;
		}

		// An ad button carried over from the last run is dropped if no ad is ready now.
		if (shouldShowAdButton && !incentivisedAdIsReady)
		{
			shouldShowAdButton = false;
			resetMenuButtonsInGames = 1;
		}
		
		// Queues a promo or interstitial only when no upsell shows, no ad is already queued, and
		// the ad preferences allow one.
		if (forcedAdIsReady && !shouldShowAnyUpsellsBeforeGameOver && !hideButtonsAndWatchAd && Game.Instance.adPrefs.CanShowInterstitial())
		{
			hideButtonsAndWatchInterstitialAd = true;
		}

		int totalGames = inventory.Games.Value;

		// Starting from all off, the offer buttons are chosen for a plain game over.
		if (!shouldShowAnyUpsellsBeforeGameOver)
		{
			shouldShowAdButton = false;
			shouldShowFreeGiftButton = false;
			shouldShowWinAPrizeButton = false;
			shouldShowBuyBadgeButton = false;
			shouldShowWorldReminderButton = false;
			shouldShowCostumeReminderButton = false;
			shouldShowLimitedOfferButton = false;

			if (Inventory.Instance.IsLimitedOfferRunning && CharacterProperties.HasAnyLimitedOffers)
			{
				// With the counter at 15 the offer shows and the bottom buttons are delayed. At 16
				// it shows again. From 17 to 29 it does not.
				if (limitedOfferGamesRunningTotal % 15 < 2)
				{
					if ((limitedOfferGamesRunningTotal % 15) == 0) delayBottomButtons = true;
					
					shouldShowLimitedOfferButton = true;
					limitedTimeOfferTitleText.stringToInsert = CharacterProperties.GetCharacterProperties(1).GetLocalizedPriceForLockedCombination(7);
				}
				limitedOfferGamesRunningTotal++;
			}
			else
			{
				limitedOfferGamesRunningTotal = 0;
			}

			// While gifts keep coming (seen under twice) or none has ever been opened, only the
			// gift button is offered, and only after the player has more than 6 games.
			if (moarGifts || inventory.GiftsOpened == 0)
			{
				shouldShowFreeGiftButton = totalGames > 6;
			}
			else if (!shouldShowLimitedOfferButton)
			{
				// A ready gift also brings the prize button.
				if (Inventory.CanOpenNextFreeGift)
				{
					shouldShowFreeGiftButton = true;
					shouldShowWinAPrizeButton = true;
				}
				else if (freeAdIsAvailable && inventory.WatchAdSeenCountSinceAvailable.Value < 2)
				{
					shouldShowAdButton = true;
					// Prize button when 6 to 25 coins short, for example 20 short with 80 coins.
					int coinsShort = coinsNeededForNextPrize - coinsAtMainMenuReset;
					if (coinsShort > 5 && coinsShort <= 25)
					{
						shouldShowWinAPrizeButton = true;
					}
				}
				else
				{
					// Random mix: 33% ad, 50% gift if there is no ad, and the prize at 50% when
					// affordable or 33% when not.
					shouldShowAdButton = freeAdIsAvailable && UnityEngine.Random.value < 0.33f;
					shouldShowFreeGiftButton = !shouldShowAdButton && UnityEngine.Random.value < 0.5f;
					shouldShowWinAPrizeButton = UnityEngine.Random.value < (hasCoinsForPrize ? 0.5f : 0.33f);

                    // An affordable prize is always offered for its first four showings.
                    shouldShowWinAPrizeButton |= hasCoinsForPrize && inventory.WinAPrizeSeenCountSinceAvaiable.Value < 4;

					// Badge only if the prize is not offered and more than two characters are
					// unlocked, with a chance that rises with the highest badge price point.
					shouldShowBuyBadgeButton = !shouldShowWinAPrizeButton && inventory.CharacterUnlockCount > 2 && UnityEngine.Random.Range(0, 5) < CharacterBadgeProperty.Instance.HighestPricePoint;


					// If every roll failed, one button is forced so the screen is never empty of
					// offers.
					if (!shouldShowAdButton && !shouldShowFreeGiftButton && !shouldShowWinAPrizeButton && !shouldShowBuyBadgeButton)
					{
						if (hasCoinsForPrize)
						{
							shouldShowWinAPrizeButton = (UnityEngine.Random.value > (wantsBuyBadge ? 0.5f : 0f));
							shouldShowBuyBadgeButton = !shouldShowWinAPrizeButton;
						}
						else
						{
							shouldShowFreeGiftButton = true;
						}
					}
				}
				
				// World reminder after enough checkpoints in the current world. It resets the
				// checkpoint count so the reminder does not repeat straight away.
				if (World.NumberOfUnlockedWorlds() > 1 && Inventory.Instance.CheckpointsInCurrentWorld >= 400 / World.Instance.checkpointLength && World.Instance.DistanceReached > 500)
				{
					Inventory.Instance.CheckpointsInCurrentWorld.Value = 0;
					shouldShowWorldReminderButton = true;

				}
				else if (Inventory.Instance.Games % 25 == 0 && Inventory.Instance.CharacterUnlockCount > 3)
				{
					// Otherwise, a costume reminder every 25th game once more than three
					// characters are unlocked.
					shouldShowCostumeReminderButton = true;
				}
			}

			// Debug switches and the demo override the choices made above.
			if (DebugOptions.ForceAlwaysShowAdIfAvailable && incentivisedAdIsReady)
			{
				shouldShowAdButton = true;
				shouldShowFreeGiftButton = false;
			}

			if (DebugOptions.NoEndGameButtons)
			{
				shouldShowWinAPrizeButton = false;
				shouldShowAdButton = false;
				shouldShowFreeGiftButton = false;
				shouldShowBuyBadgeButton = false;
				shouldShowWorldReminderButton = false;
				shouldShowCostumeReminderButton = false;
				shouldShowLimitedOfferButton = false;
			}
			if (Game.IsDemo)
			{
				shouldShowAdButton = false;
			}

			if (hasCoinsForPrize && shouldShowWinAPrizeButton)
			{
				inventory.WinAPrizeSeenCountSinceAvaiable.Value++;
			}

			// Seen counts grow each time a button is offered. The first showing of a gift or ad
			// also delays the bottom buttons.
			if (Inventory.CanOpenNextFreeGift && shouldShowFreeGiftButton)
			{
				if (inventory.FreeGiftSeenCountSinceAvaiable.Value == 0) delayBottomButtons = true;
				inventory.FreeGiftSeenCountSinceAvaiable.Value++;
			}

			if (shouldShowAdButton)
			{
				if (inventory.WatchAdSeenCountSinceAvailable.Value == 0) delayBottomButtons = true;
				inventory.WatchAdSeenCountSinceAvailable.Value++;
			}

			// Without a prize button, the ad manager can still turn it on. With one, it is removed
			// when the prize is not affordable.
			if (!shouldShowWinAPrizeButton)
			{
				if (Yodo1AdManager.instance.isShowGachaAdButtonEndGame () && Yodo1AdManager.instance.isShowGachaAdButton ())
				{
					shouldShowWinAPrizeButton = true;
				}
			}
			else if (!hasCoinsForPrize)
			{
				shouldShowWinAPrizeButton = false;
			}
		}

        // When the canvas shows, its games counter resets and the recording is saved when it
        // stops. The special buttons start hidden.
        if(shouldShowUploadCanvas)
        {
            inventory.GamesSinceShowedUploadCanvas.Value = 0;

			if (gameplayRecorder != null) gameplayRecorder.m_saveWhenRecordingHasStopped = true;
			
			uploadCanvasInAmount = 0f;
            specialButtonsInAmount = 0f;
            delayBottomButtons = true;
        }
        else
        {
			uploadCanvasInAmount = 0f;
			specialButtonsInAmount = 11f;
        }

        if (shouldShowFreeGiftButton)
        {
	       Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_GiftEndGame, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.SHOW, "1"}});
	       Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_FreeGift, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.Endgame , Yodo1CurrentAnalytics.SHOW}});
        }

	   if (shouldShowAdButton)
	   {
     	Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>(){{Yodo1CurrentAnalytics.VideoCoin, Yodo1CurrentAnalytics.SHOW}});
       }

		// Apply the choices. The holiday gift button follows only the holiday menu, whatever was
		// chosen above.
		freeGiftButton.gameObject.SetActive(shouldShowFreeGiftButton);
		holidayGiftButton.gameObject.SetActive(holidayMenu.IsActionable());
		watchAdButton.gameObject.SetActive(shouldShowAdButton);
		winAPrizeButton.gameObject.SetActive(shouldShowWinAPrizeButton);
		buyBadgeButton.gameObject.SetActive(shouldShowBuyBadgeButton);
		worldReminderButton.gameObject.SetActive(shouldShowWorldReminderButton);
		costumeReminderButton.gameObject.SetActive(shouldShowCostumeReminderButton);
		limitedTimeOfferContainer.SetActive(shouldShowLimitedOfferButton);

		watchAdButton.interactable = true;
		
		// Places the delivery truck at the menu camera's look-at depth and the world's truck
		// height.
		deliveryTruck.transform.position = Vector3.forward * game.mainMenuCameraLookat.z + Vector3.up * World.Instance.deliveryTruckHeight;

		// Delayed bottom buttons start hidden. Otherwise they start fully shown.
		if (delayBottomButtons)
		{
			bottomButtonsInAmount = 0f;
		}
		else
		{
			bottomButtonsInAmount = 1f;
		}
		
		watchAdAtEndOfGame = false;
	}

    public float bottomButtonsInAmount { get; private set; }

    public RectTransform bottomButtons;
    public FocusChildSelectableWhenEnabled endGameButtonsFocusser;

    bool disableInputUntilCameraReachesGameOverPos = false;
	
	/// <summary>
	/// Runs each frame after the element animation. It works out how far the camera is into the
	/// game-over view and uses that to count down menus, slide button groups and start queued ads.
	/// </summary>
	void UpdateEndGameButtons()
	{
        // The camera's x measured between the canvas x and the pre-game camera x, unclamped.
        float inAmount = Utils.InverseLerpUnclamped(mainMenuCanvas.position.x, Game.Instance.preGameCameraPosition.x, MainCamera.InstancePos.x);

		// While alive and more than 0.5 s after a reset, the menu is treated as fully out.
		if (!Game.Instance.HasPlayerDied && Game.Instance.unscaledTimeSinceReset > 0.5f)
		{
			inAmount = 0f;
        }

		// Input is blocked again each frame, for 0.1 s or 0.4 s with an upsell, until the camera
		// is over 95% in or the player is alive or out of gameplay.
		if(disableInputUntilCameraReachesGameOverPos)
		{
			if(inAmount > 0.95f || !Game.Instance.HasPlayerDied || !Game.Instance.IsInGameplay)
			{
				disableInputUntilCameraReachesGameOverPos = false;
			}
			else
			{
				float inputDisableTime = 0.1f;

				if(shouldShowAnyUpsellsBeforeGameOver)
				{
					inputDisableTime = 0.4f;
				}

				Game.Instance.DisableInputForTime(inputDisableTime);
			}
		}

		bool wasHolding = Game.Instance.IsInputHeld;
		
		// The countdown only runs once the camera is over 90% in. Any value at or below zero is
		// clamped to 0.
		if(reviveMenuTimer >0f)
		{
			if(inAmount > 0.9f)
			{
				reviveMenuTimer -= Game.unscaledDeltaTime;
			}
		}
		else
		{
			reviveMenuTimer = 0f;
		}
		
		if (reviveMenuCounter != null && reviveMenuTimer > 0)
		{
			// The counter shows whole seconds rounded up, never below 1. 4.3 s shows 5, 0.2 s
			// shows 1. A tick sound plays each time the number drops.
			int desiredCounterNumber = Mathf.Max(1, Mathf.CeilToInt(reviveMenuTimer));
			
			int currentNumber = Utils.RoundToInt(reviveMenuCounter.customDesiredValue);
			
			if (desiredCounterNumber != currentNumber)
			{
				reviveMenuCounter.customDesiredValue = desiredCounterNumber;
				if (desiredCounterNumber < currentNumber)
				{
					Utils.PlayUI(GlobalReferences.Instance.reviveCountDownSound, 0.3f);
				}
			}
		}

		if (reviveMenuRadialCounter != null && reviveMenuTimer > 0f)
		{
			// Fill is the share of the countdown left. 2.5 of 5 s gives 0.5.
			reviveMenuRadialCounter.fillAmount = Mathf.Clamp01(reviveMenuTimer / totalReviveCountDownTime);
		}
		
		// With the player dead and no revive pending, the game is ended on every frame where the
		// camera is in and no ad is queued or playing.
		if (Game.Instance.HasPlayerDied && !shouldShowReviveMenu)
		{
			if (CanPressEndGameButton && !(hideButtonsAndWatchAd || isWatchingAd))
			{
				Game.Instance.GameEnded(false);
			}
		}

        // Same countdown, counter and fill logic as the revive menu.
        if (doubleCoinsMenuTimer > 0f)
        {
            if (inAmount>0.9f)
            {
                doubleCoinsMenuTimer -= Game.unscaledDeltaTime;
            }
        }
        else
        {
            doubleCoinsMenuTimer = 0f;
        }

        if (doubleCoinsCounter != null && doubleCoinsMenuTimer > 0)
        {
            int desiredCounterNumber = Mathf.Max(1, Mathf.CeilToInt(doubleCoinsMenuTimer));

            int currentNumber = Utils.RoundToInt(doubleCoinsCounter.customDesiredValue);

            if (desiredCounterNumber != currentNumber)
            {
                doubleCoinsCounter.customDesiredValue = desiredCounterNumber;
                if (desiredCounterNumber < currentNumber)
                {
					Utils.PlayUI(GlobalReferences.Instance.reviveCountDownSound, 0.3f);
                }
            }
        }

        if (doubleCoinsRadialCounter != null && doubleCoinsMenuTimer > 0f)
        {
            doubleCoinsRadialCounter.fillAmount = Mathf.Clamp01(doubleCoinsMenuTimer / totalDoubleCoinsCountDownTime);
        }
		
		// While an ad plays, the fetch is put off by 5 s. Otherwise it is fetched and the next one
		// is scheduled 45 s out.
		if (callFetchIncentivisedAtTime.Ticks > 0 && UnbiasedTime.Now > callFetchIncentivisedAtTime)
		{
			if (isWatchingAd)
			{
				callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(5.0);
			}
			else
			{
				callFetchIncentivisedAtTime = UnbiasedTime.Now.AddSeconds(45.0);

				if (!Game.IsDemo)
				{
					SteppyAds.FetchIncentivised();
				}
			}
		}

		if (callFetchInterstitialAtTime.Ticks > 0 && UnbiasedTime.Now > callFetchInterstitialAtTime)
		{
			if (isWatchingAd)
			{
				callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(5.0);
			}
			else
			{
				callFetchInterstitialAtTime = UnbiasedTime.Now.AddSeconds(45.0);

				if (!Game.IsDemo)
				{
					SteppyAds.FetchInterstitial();
				}
			}
		}
	
		bool alwaysShowMenuButtons = false;
		
		// Near the end of a transition back, or before the player starts stepping, the menu
		// buttons stay up and the delivery truck is hidden.
		if (game.transitionBackTotal >0.99f)
		{
			alwaysShowMenuButtons = true;
			inAmount = 0f;
		}
		
		if (!game.HasPlayerStartedStepping)
		{
			alwaysShowMenuButtons = true;
		}
		
		if (alwaysShowMenuButtons && deliveryTruck.gameObject.activeSelf)
		{
			deliveryTruck.gameObject.SetActive(false);
		}
		
		
		// A camera override pulls the menu fully out.
		if (MainCamera.overrideCameraState.IsValid)
		{
			inAmount = 0f;
		}
		
		// The menu canvas needs the camera in, settings not fully open, and any selection menu
		// under 70% in.
		bool showMainMenuCanvas = inAmount > 0f && !Utils.IsAbout(Game.Instance.settingsMenuAmount, 1f, 0.001f) && Game.Instance.anySelectionMenuInAmount < 0.7f;
	
		bool showSpecialButtons = inAmount > 0f && Game.Instance.HasPlayerDied && Game.Instance.IsInGameplay;
		
		bool showBottomButtons = true;
		
        bool missionIsShowing = Game.Instance.missionDisplay.IsOnScreen || !Game.Instance.areCoinsFinished;

        // && binds tighter than ||, so the coin-reward test is the 2.25 s window after a reward.
        // Any of these hides both button groups.
        if (hideButtonsAndWatchAd || isWatchingAd || earnedCoinAdCoinsAtTime >= 0f && Game.unscaledTime - earnedCoinAdCoinsAtTime < 2.25f || missionIsShowing)
        {
            showSpecialButtons = false;
            showBottomButtons = false;
        }

		// Delayed bottom buttons wait for the upload recording to save and for the player to have
		// been dead 2 s.
		if (delayBottomButtons)
		{
			if (shouldShowUploadCanvas && !gameplayRecorder.HasSaved)
			{
				showBottomButtons = false;
			}

			if (BiPed.ActiveDeadInstance == null || BiPed.ActiveDeadInstance.unscaledTimeSinceDeath < 2f)
			{
				showBottomButtons = false;
			}
		}


        if (shouldShowUploadCanvas)
		{
			showSpecialButtons = false;
		}

		if (shouldShowSetReminderMenu || Utils.IsVisible(SetReminderMenuState))
		{
			showSpecialButtons = false;
			showBottomButtons = false;
		}


		// Modal menus zero both amounts at once, so the buttons drop without sliding.
		if (Utils.IsVisible(ReviveMenuState) || Utils.IsVisible(DoubleCoinsMenuState) || Utils.IsVisible(BadgeUnlockMenuState))
		{
			showSpecialButtons = false;
			showBottomButtons = false;
			specialButtonsInAmount = 0;
			bottomButtonsInAmount = 0;
		}

		if (requestReviewWhenCameraIsOnMenu && inAmount > 0.9f)
		{
			requestReviewWhenCameraIsOnMenu = false;
			NativeReviewRequest.RequestReview();
		}

		float deltaAmount = Game.unscaledDeltaTime * 2f;
		
		// The canvas slides in only after the special buttons are nearly gone and recording has
		// stopped. Both rate arguments are four times the frame time.
		uploadCanvasInAmount = Utils.MoveUnilateralTowards(uploadCanvasInAmount, shouldShowUploadCanvas && specialButtonsInAmount < 0.1f && !gameplayRecorder.IsRecording, deltaAmount * 2f, deltaAmount * 2f);

		if (uploadCanvasInAmount > 0f)
		{
			showSpecialButtons = false;
		}

		float buttonsDeltaAmount = deltaAmount;
		
		if (mainMenuCanvas.gameObject.activeSelf != showMainMenuCanvas)
		{
            // The canvas can always be turned off, but it is only turned on when the ad manager is
            // not showing its free-gift ad button. Toggling it uses a very large step so the
            // groups jump straight to their targets.
            if ((!Yodo1AdManager.instance.isShowFreeGiftAdButton && !mainMenuCanvas.gameObject.activeSelf && showMainMenuCanvas) || mainMenuCanvas.gameObject.activeSelf)
            {
			    mainMenuCanvas.gameObject.SetActive(showMainMenuCanvas);
			    buttonsDeltaAmount = 100f;
            }
		}
		
		specialButtonsInAmount = Utils.MoveUnilateralTowards(specialButtonsInAmount, showSpecialButtons, buttonsDeltaAmount * 2f, buttonsDeltaAmount * 4f);
		bottomButtonsInAmount = Utils.MoveUnilateralTowards(bottomButtonsInAmount, showBottomButtons, buttonsDeltaAmount * 2f, buttonsDeltaAmount * 4f);

		if (uploadButton != null)
		{
			uploadButton.flashInvertColours = shouldShowUploadCanvas;

			switch (uploadButtonReplacement)
			{
			
			case UploadButtonReplacementType.Achievements:
				uploadButton.icon = GlobalReferences.Instance.UIButtonAchievementIcon;
				break;
			case UploadButtonReplacementType.Settings:
				uploadButton.icon = GlobalReferences.Instance.UIButtonSettingsIcon;
				break;
			case UploadButtonReplacementType.Upload:
				uploadButton.icon = GlobalReferences.Instance.UIButtonUploadIcon;
				break;
			}
		}

		// The strip's height follows the Y curve over the 0.15 to 1 range of its amount. Values
		// under 0.1 are snapped to 0.
		float specialButtonsY = scaleCurveY.Evaluate(Mathf.InverseLerp(0.15f, 1f, specialButtonsInAmount));
        if (specialButtonsY < 0.1f) specialButtonsY = 0f;

        specialButtons.gameObject.SetActive(specialButtonsInAmount > 0);
        specialButtons.localScale = new Vector3(1f, specialButtonsY, 1f);

        if(uploadCanvas)
        {
            // The 10 by 10.75 panel hangs 3 units below the top, or 0.5 on aspect ratios above
            // 1.5. That gives a centre offset of -8.375 or -5.875.
            Vector2 panelSizes = new Vector2(10f, 10.75f);

			float panelDropTop = 3f;
			
			if (Game.aspectRatio > 1.5f)
			{
				panelDropTop = 0.5f;
			}
            Vector2 mainMenuCanvasPosition = new Vector2(0.5f, 1f);
            Vector2 mainMenuCanvasOffset = new Vector2(0f, -panelSizes.y * 0.5f - panelDropTop);

            Vector2 offScreenCanvasPosition = new Vector2(0.5f, 0f);
            Vector2 offScreenCanvasOffset = new Vector2(-4f, 1.5f);


            float arcAmount = uploadCanvasArcAmountCurve.Evaluate(uploadCanvasInAmount);
            // The y anchor follows sin of the arc, from 0 at the bottom edge to 1 at the top at
            // full arc.
            Vector2 arcPos = new Vector2(Utils.LinearInverse(Mathf.Cos(arcAmount * Mathf.PI * 0.5f)), Mathf.Sin(arcAmount * Mathf.PI * 0.5f));
            Vector2 arcCanvasPosition = new Vector2(Mathf.LerpUnclamped(offScreenCanvasPosition.x, mainMenuCanvasPosition.x, arcPos.x), Mathf.LerpUnclamped(offScreenCanvasPosition.y, mainMenuCanvasPosition.y, arcPos.y));
            Vector2 arcCanvasOffset = new Vector2(Mathf.LerpUnclamped(offScreenCanvasOffset.x, mainMenuCanvasOffset.x, arcPos.x), Mathf.LerpUnclamped(offScreenCanvasOffset.y, mainMenuCanvasOffset.y, arcPos.y));
            uploadCanvas.anchorMin = uploadCanvas.anchorMax = arcCanvasPosition;
            uploadCanvas.offsetMin = arcCanvasOffset - panelSizes * 0.5f;
            uploadCanvas.offsetMax = arcCanvasOffset + panelSizes * 0.5f;
            // Depth scale equals the raw in-amount, so the canvas has no depth while hidden.
            uploadCanvas.localScale = new Vector3(scaleCurveX.Evaluate(uploadCanvasInAmount), scaleCurveY.Evaluate(uploadCanvasInAmount), uploadCanvasInAmount);

            uploadCanvas.gameObject.SetActive(uploadCanvasInAmount > 0f);
        }
		
		for(int i = bottomButtons.childCount-1; i >=0; i--)
		{
			var childTransform = bottomButtons.GetChild(i);
			
			// Buttons farther from centre start later. A child at half of xMax starts at 0.125 and
			// finishes at 0.875 of the group amount.
			float planesOffset = Mathf.InverseLerp(0f, bottomButtons.rect.xMax, Mathf.Abs(childTransform.localPosition.x)) * 0.25f;

			float amount = Mathf.InverseLerp(planesOffset, planesOffset + 0.75f, bottomButtonsInAmount);

            // The upload button stays up while the canvas is wanted. The debug switch keeps every
            // button down.
            if (shouldShowUploadCanvas && childTransform == uploadButton.transform)
            {
                amount = 1f;
            }

            if(DebugOptions.NoEndGameButtons)
            {
				amount = 0f;
            }

			// Lowered by 8 times the game's distance for the time 1 - amount.
			Utils.SetLocalYPosition(childTransform, -Game.GetDistanceForTime(1f - amount) * 8f);
		}

		// A queued ad starts once both groups are fully hidden and the camera is over 99% in.
		// Incentivised ads take priority.
		if (hideButtonsAndWatchAd && specialButtonsInAmount == 0f && bottomButtonsInAmount == 0f && inAmount > 0.99f)
		{
			if (hideButtonsAndWatchIncentivisedAd)
			{
				hideButtonsAndWatchIncentivisedAd = false;
				PlayIncentivisedAd();
			}
			else if(hideButtonsAndWatchInterstitialAd )
			{
				// The interstitial also waits until 0.5 s after the recording stop time since
				// death, unless there is no player.
				if (BiPed.Instance == null || BiPed.Instance.unscaledTimeSinceDeath > Game.Instance.stopRecordingAtTime + 0.5f)
                {
					hideButtonsAndWatchInterstitialAd = false;
					
					if (!PlayPromo(SteppyAds.GetCurrentPromo()))
					{
						Debug.Log("Ad Prefs no promo, falling back to interstitial");
						
						PlayInterstitialAd();
					}
				}
			}
		}

		if (mainMenuCanvas.gameObject.activeInHierarchy && !DebugOptions.NoEndGameButtons)
		{
			if (leaderboardButton != null)
			{
				leaderboardButton.gameObject.SetActive(!Game.IsDemo);
			}
		
			if (uploadButtonReplacement == UploadButtonReplacementType.Disabled)
			{
				uploadButton.gameObject.SetActive(false);
			}
		
	
			Inventory inventory = Inventory.Instance;
		
	

			if (freeGiftButton != null)
			{
				// A ready gift forces the gift button on and the ad button off. While not ready,
				// the gift button shows the countdown instead.
				if (Inventory.CanOpenNextFreeGift)
				{
					freeGiftButton.gameObject.SetActive(true);
					watchAdButton.gameObject.SetActive(false);
				}
				freeGiftButton.interactable = Inventory.CanOpenNextFreeGift;

				if (freeGiftButton.interactable == false && timeTillFreeGiftText != null)
				{
					timeTillFreeGiftText.SetActualText(timeTillFreeGiftText_cachedTimeSpanString.GetString(Inventory.Instance.TimeOfNextFreeGift.TimeUntil));
				}
			}

			if (holidayGiftButton != null && holidayMenu != null && holidayGiftButton.gameObject.activeSelf)
			{
				if(! holidayMenu.IsReady())
				{
					holidayText.translationKey = Strings.Next_Gift;

					TimeSpan timeUntil = inventory.Yodo1TimeOfNextHolidayGift.TimeUntil;
					
					// Shown as hours, minutes and seconds, each two digits.
					holidayText.stringToInsert = timeUntil.Hours.ToString("00") + ":" + timeUntil.Minutes.ToString("00") + ":"+ timeUntil.Seconds.ToString("00"); 
				}
				else
				{
					holidayText.translationKey = Strings.Present_Time;
					holidayText.stringToInsert = string.Empty; 
				}
			}

			

			if (worldSelectButton != null)
			{
				

				bool shouldFlashWorldSelect = false;

				foreach (World world in World.worlds)
				{
					if (world.ShouldShowNewIndicator)
					{
						shouldFlashWorldSelect = true;
					}
				}
				
				// && binds first: it flashes when the mode button is unseen and over 100 was
				// reached in the City world, or when any world shows a new indicator.
				if (!Inventory.Instance.HasSeenModeSelectButton.Bool && World.GetWorldForType(WorldType.City).DistanceReached > 100 || shouldFlashWorldSelect)
				{
					worldSelectButton.flashInvertColours = true;
				}
				else
				{
					worldSelectButton.flashInvertColours = false;
				}
			}

			if (winAPrizeButton != null)
			{
				// Usable at 100 coins. It also appears mid-menu when coins rise above the reset
				// total and neither the prize nor the badge button is showing.
				winAPrizeButton.interactable = Inventory.Instance.Coins >= MainButtons.coinsNeededForNextPrize;
				if (Inventory.Instance.Coins.Value > coinsAtMainMenuReset && !winAPrizeButton.gameObject.activeSelf && !buyBadgeButton.gameObject.activeSelf)
				{
					winAPrizeButton.gameObject.SetActive(true);
				}
				if (coinsToGoText != null)
				{
					// Coins still needed, ignoring coins in flight.
					coinsToGoText.numberToInsert = coinsShort;
				}
			}

			if (buyBadgeButton != null && buyBadgeButton.gameObject.activeSelf)
			{
				// An active badge button is hidden once no badge is affordable.
				buyBadgeButton.gameObject.SetActive(CharacterBadgeProperty.Instance.CanAffordBadge);
			}
		}

		if (timeTillFreeGiftReminderText != null && timeTillFreeGiftReminderText.gameObject.activeInHierarchy)
		{
			timeTillFreeGiftReminderText.SetActualText( timeTillFreeGiftText_cachedTimeSpanString.GetString(Inventory.Instance.TimeOfNextFreeGift.TimeUntil));
		}

		inputWasHeld = wasHolding;
	}

	bool inputWasHeld = false;

	/// <summary>
	/// Animation state for one named element, built in Start and updated each frame by
	/// UpdateButtonStates.
	/// </summary>
	public class ButtonState
	{
		public ShouldBeVisible visibilityCheck;
		public MinimalVisibilityTime minimalVisibilityTimeCheck;
		public AnimationSpeed animationSpeedCheck;
		public float visibility = 0f;
		/// <summary>
		/// Unscaled time until which the element stays visible after appearing.
		/// </summary>
		public float ensureVisibleUntilTime;
		public Vector3 initialPosition;
		/// <summary>
		/// False until the first visible frame captures initialPosition.
		/// </summary>
		public bool hasSetInitialPosition;
		public Transform transform;
		public Vector3 defaultScale;
		public NamedUIElement namedUIElement;

		/// <summary>
		/// Zero when there is no named element, which turns off the offset movement.
		/// </summary>
		public Vector3 positionalOffsetWhenDissaperaing
		{
			get
			{
				if (namedUIElement != null) return namedUIElement.positionalOffsetWhenDissaperaing;
				return Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Signatures for the static methods that Start binds by name.
	/// </summary>
	public delegate void ButtonPressed();
	public delegate bool ShouldBeVisible();
	public delegate float AnimationSpeed(bool shouldBeVisible);
	public delegate float MinimalVisibilityTime();
	
	
	/// <summary>
	/// Caches the countdown text so it is reformatted only when the shown value could change. It is
	/// a struct held in a field, so calls on the field update that field in place.
	/// </summary>
	struct CachedTimeSpanString
	{
		string formattedString;
		string formatString;
		TranslationReference _translation;
		TimeSpan timeSpan;
		TranslationReference translations;

		/// <summary>
		/// Assigning a different translation clears the cache. Assigning the same one keeps it.
		/// </summary>
		public TranslationReference translation
		{
			set
			{
				if (_translation != value)
				{
					_translation = value;
					Reset();
				}
			}

			get { return _translation; }
		}

		public void Reset()
		{
			formatString = null;
			formattedString = null;
			timeSpan = new TimeSpan();
		}
		
		public string GetString(TimeSpan newTimeSpan)
		{
			string newFormatString = translation.Translation;
			
			// Rebuilds when the format or the whole minute changes, or under an hour when the
			// whole second changes. 2:05:30 to 2:05:10 keeps the old text. 59:30 to 59:29 rebuilds
			// it.
			if(newFormatString != formatString || Utils.IsNullOrEmpty(formattedString) || (int)newTimeSpan.TotalMinutes != (int)timeSpan.TotalMinutes ||
				(newTimeSpan.TotalHours < 1d && (int)newTimeSpan.TotalSeconds != (int)timeSpan.TotalSeconds) )
			{
				timeSpan = newTimeSpan;
				formatString = newFormatString;
				formattedString = string.Format(newFormatString, Utils.FormattedTimeString(timeSpan));
			}


			return formattedString;
		}
	}
	
	/// <summary>
	/// Chosen by uploadButtonReplacement. It sets both what the upload button does when pressed and
	/// which icon it shows.
	/// </summary>
	enum UploadButtonReplacementType
	{
		Upload,
		Achievements,
		Settings,
		Disabled
	}
}
