/*
 * Runs the main scene as a singleton MonoBehaviour. It tracks which menu or gameplay state is
 * active and eases a blend amount per menu toward its target each frame. Those amounts then drive
 * the camera, which scenery is shown, the physics layer collisions and the camera culling mask.
 * Awake wires the camera and logo LagToTransform callbacks, builds the launch ground and SDK
 * objects, and sets the starting distance from the last checkpoint; Start sets up purchasing,
 * leaderboards and ads. Update handles touch tracking, time scale, menu blending, coin and present
 * animation, the countdown and pause keys, while FixedUpdate records held input for replay.
 * ReloadScene re-bases the world so distance equals distanceReachedAtStartScene plus world z, and
 * all timing reads a private unscaled clock that follows debug slow motion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives scene reloads; InstantiateScorePopup creates it lazily from the
	/// prefab's PoolableAsset the first time a popup is needed.
	/// </summary>
	public static AssetPool scorePopupPool = null;
	/// <summary>
	/// Measured on the Game.unscaledTime clock; only DisableInputForTime moves it, and only
	/// forward.
	/// </summary>
	private static float blockInputUntilTime = 0;
	
	public static bool isTablet = false;
	public static bool isTV = false;

	/// <summary>
	/// Assigned in Awake; the Instance getter falls back to a scene search if it is read before
	/// that.
	/// </summary>
	private static Game s_instance;
	private static int s_sceneReloads;

	/// <summary>
	/// Flipped by the backslash key in Update.
	/// </summary>
	public static bool stopTime;
	
	public Transform rootTransform;
	public const int CurrentBuildVersion = 2;

	/// <summary>
	/// Used scaled by (1 - levelBackAmount): the launch ground and sky sphere sit at this height
	/// while the level is in and rise toward 0.0625 as it flies back.
	/// </summary>
	public float roadHeight = -0.16f;
	
	public GameObject preGamePlatform;
	public ScorePopup scorePopupPrefab;
	public Transform skySphere;
	public PoolableAsset sparklePoolable;
	/// <summary>
	/// Created in Awake and used by UpdateCoins to spawn sparkles behind flying coins.
	/// </summary>
	private AssetPool sparklePool;

	public PersistentLevelChunkPlacer levelChunks;
	public OtherPlayers otherPlayers;
	public FontRenderer buildVersion;

	public Transform coinMesh_PostLaunch;
	public Transform coinMesh_MainMenu;

	[NonSerialized]
	public float unscaledTimeOfLevelLoad;

	/// <summary>
	/// Cached so Update rewrites the 32-layer collision matrix for the player only when the wanted
	/// setting changes or on the first frame.
	/// </summary>
	private bool playerWasCollidingWithOtherLayers = false;

	public MeshButton restorePurchasesButton;
	public MeshButton privacyPolicyButton;
	
	/// <summary>
	/// Zeroed in Awake, then written by UpdateSpawnOffset; it is the world z of the spawn point and
	/// feeds characterSpawnOffset and the camera clamp.
	/// </summary>
	public float characterSpawnOffsetInChunk = 0;
	/// <summary>
	/// Indexed as combo - 1 through GetColorForCombo, so combo 1 uses element 0.
	/// </summary>
	public Color[] comboColorCycle;

	public GameObject youDied;

	public Ground mainPlayerGround;
	public Ground[] opponentPlayerGrounds;

	public Score score;
	
	public MissionDisplay missionDisplay;

	/// <summary>
	/// Groups coins in flight that share one value; AddCollectedCoins keeps a single collection per
	/// distinct valuePerCoin and falls back to the global coin mesh when coinMesh is null.
	/// </summary>
	public class CoinCollection
	{
		public Mesh coinMesh;
		public int valuePerCoin = 1;
		public List<Coin> coins = new List<Coin>();
	}

	/// <summary>
	/// One present flying between two points; a negative time means its spawn is still delayed, and
	/// the default float.MaxValue makes an unused present count as finished in UpdatePresents.
	/// </summary>
	public class Present
	{
		public bool gotoPlayer = false;
		public Vector3 origin = Vector3.zero;
		public Vector3 destination = Vector3.zero;
		public Vector3 offset = Vector3.zero;
		public float timeToFly = 0;

		public float time = float.MaxValue;

		/// <summary>
		/// t is the normalised flight time 0..1; the sideways offset is scaled by sin(t*3.14), so
		/// it is almost zero at both ends and near full at t = 0.5, where the result is the
		/// midpoint of origin and destination plus roughly offset.
		/// </summary>
		public Vector3 PosAtTime(float t)
		{
			var flyOffset = offset * Mathf.Sin (t * 3.14f);

			return Vector3.Lerp (origin, destination, t) + flyOffset;
		}
	}

	[Serializable]
	public class ADPrefs
	{
		public AnimationCurve chance;
		public int minDist;
		public int maxDist;
		public float secTimeAfterGameStart;
		public float minTimeAfterInterstitial;
		public float minTimeAfterRewardAd;
		public float minTimeAfterPurchase;
		public double hoursForStarterPack;

		/// <summary>
		/// Runs the checks in order and returns false at the first that fails, logging why: seconds
		/// since startup against element 0 of the SDK's interstitial data, moneybag ownership,
		/// distance against element 1, minutes since the last rewarded ad against element 2, and
		/// minutes since the last interstitial against element 3. If element 1 is 500 and the
		/// distance is 320, it logs "180 to go".
		/// </summary>
		public bool CanShowInterstitial()
		{
			var interstitialData = Game.Instance.yodo1Control.yodo1InterstitialData;

			if (Time.realtimeSinceStartup < interstitialData[0])
			{
				Debug.Log("Ad Prefs Failed : Too soon to game start.");
				return false;
			}

			var inventory = Inventory.Instance;

			if (inventory.MoneybagsOwned.Bool)
			{
				Debug.Log("Ad Prefs Failed : Moneybags owned");
				return false;
			}

			if ((int)inventory.DistanceReached < interstitialData[1])
			{
				Debug.LogFormat("Ad Prefs Failed : Hasn't walked far enough. {0} to go.", interstitialData[1] - (int)inventory.DistanceReached);
				return false;
			}

			if (inventory.TimeOfLastAdWatch.TimeSince.TotalMinutes < interstitialData[2])
			{
				Debug.LogFormat("Ad Prefs Failed : Too soon to last rewarded ad. {0} to go.", interstitialData[2] - inventory.TimeOfLastAdWatch.TimeSince.TotalMinutes);
				return false;
			}

			if (inventory.TimeOfLastInterstitial.TimeSince.TotalMinutes < interstitialData[3])
			{
				Debug.LogFormat("Ad Prefs Failed : Too soon to last ad. {0} to go.", interstitialData[3] - inventory.TimeOfLastInterstitial.TimeSince.TotalMinutes);
				return false;
			}

			return true;
		}
	}

	[Serializable]
	public struct DeathCamera
	{
		public float zoomOutAtTime;
		public float shakeDoneAtTime;
		public float fieldOfView;
		public Vector3 shakeSize;
		public float dragWhenZoomedIn;
		public float accelerationWhenZoomedOut;
		public float dragWhenZoomingOut;
		public float accelerationWhenZoomingOut;
		public float distanceFromHead;
		public Quaternion rotationOffset;
		public float rotationOffsetStartTime;
		public float rotationOffsetEndTime;
	}

	public enum Leaderboard
	{
		Scores = 0,
		DistanceReached = 1,
	}

	/// <summary>
	/// float.MaxValue means the round has not reached gameplay yet; Update stamps the current
	/// unscaled time the first frame IsInGameplay is true.
	/// </summary>
	[NonSerialized] public float unscaledTimeOfReset = float.MaxValue;

	public UnityEngine.UI.Image screenFade;

	public List<CoinCollection> coinCollections = new List<CoinCollection> ();
	/// <summary>
	/// Kept ordered with presents still in flight at the front and finished ones at the back, so
	/// UpdatePresents can stop at the first finished entry and AddHolidayPresents can reuse from
	/// the end.
	/// </summary>
	public List<Present> presentCollection = new List<Present> ();
	public PerGameStats thisGame = new PerGameStats ();

	public ADPrefs adPrefs = new ADPrefs();

	public Transform worldStuff;
	public Transform settingsStuff;

	public Transform holidayStuff;

	public GameObject settingsMenuCanvas;
	public GameObject settingsLanguageCanvas;
	public GameObject settingsCreditsBack;
	public GameObject settingsCreditsNames;
	public GameObject settingsCreditsStuff;

	public GameObject inputBlocker;

	public MainButtons mainButtons;
	public UnityEngine.EventSystems.EventSystem mainEventSystem;
	public CharacterTurnTable characterTurnTable;
	public WorldSelectMenu worldSelectMenu;
	public StickerEditorMenu stickerEditorMenu;
	public BadgeSelectMenu badgeSelectMenu;
	public HolidayMenu holidayMenu;

	public CharacterLauncherMachine launcherMachine;
	public Transform carsRoot;
	[NonSerialized]
	public bool playerHasDiedThisRound = false;

	[NonSerialized]
	public bool transitionWithWorldAlreadyIn;

	/// <summary>
	/// Eased toward 1 while an in-game menu is open and back to 0 when it closes.
	/// </summary>
	public float playerFadeAmount;

	public Animation bootupAnimation;
	public Animation countdownAnimation;
	public LagToTransform cameraMover;
	public LagToTransform logoMover;

	public AnimationCurve switchWordsCurve;
	private bool hasChosenCamera;
	public Vector3[] gameplayCameraPositions;
	public Vector3[] gameplayCameraOffsets;
	public Vector3 settingsCameraPositionOffset;
	public Quaternion settingsCameraRotationOffset;
	public Vector3 creditsCameraPositionOffset;
	public Vector3 creditsCameraLookatOffset;
	public Vector3 preGameCameraPosition;
	public Vector3 preGameCameraLookat;
	public Vector3 launcherSelectCameraPosition;
	public Vector3 launcherSelectCameraLookat;
	public Vector3 startupCameraPosition;
	public float cameraDrag;
	public float cameraAcceleration;
	public Vector3 pauseMenuHeadCameraLookatOffset;
	public Vector3 pauseMenuHeadCameraPositionOffset;
	private bool hasZoomedInOnFootYet;
	public PooledAssetSpawner FrontCarSpawner;

	/// <summary>
	/// Starts true; Update clears it once the bootup animation has been destroyed, which then lets
	/// startupCameraTransitionOutAmount rise to 1.
	/// </summary>
	private bool m_IsInStartupCamera = true;
	public Vector3 startupCameraLookDir = Vector3.left;
	public Quaternion startupCameraRotationOffset = Quaternion.identity;
	/// <summary>
	/// float.MinValue means no override; desiredMainMenuCameraZOffset and Update treat any value
	/// above -10 as an active override.
	/// </summary>
	private float overridenMainMenuCameraZOffset = float.MinValue;
	/// <summary>
	/// Only the four drag and acceleration values get defaults here; the other fields start at zero
	/// unless set in the inspector.
	/// </summary>
	public DeathCamera deathCamera = new DeathCamera { dragWhenZoomedIn = 0.6f, accelerationWhenZoomedOut = 15, dragWhenZoomingOut = 0.85f, accelerationWhenZoomingOut = 3 };
	public Vector3 startupLogoScale = Vector3.one * 0.55f;

	[NonSerialized]
	public List<PositionInFrontOfCamera> positionInFrontOfCameras = new List<PositionInFrontOfCamera>();
	
	/// <summary>
	/// Sums valuePerCoin times coin count over every collection still animating; with a value-1
	/// collection holding 3 coins and a value-5 collection holding 2, it returns 13.
	/// </summary>
	public int transientCollectedCoinValue
	{
		get
		{
			int val = 0;

			for (int i = 0; i < coinCollections.Count; i++)
			{
				val += coinCollections [i].valuePerCoin * coinCollections [i].coins.Count;
			}

			return val;
		}
	}

	/// <summary>
	/// Counts coins in flight regardless of value; the example above gives 5.
	/// </summary>
	public int totalNumberOfTransientCollectedCoinEntities
	{
		get
		{
			int val = 0;
			
			for (int i = 0; i < coinCollections.Count; i++)
			{
				val += coinCollections [i].coins.Count;
			}

			return val;
		}
	}
	
	private Transform launchModeGround;

	public float lastPausedAtUnscaledTime { get; private set; }
	
	public AnimationCurve backFootPickupCurve;

	public BiPed.MovementProperties movementProperties;
	public PlayMusicWithSteps music;

	public MeshButton activateButtonNextUpdate;

	// --- Monetisation Components ---
	public Yodo1Control yodo1Control;
	public Yodo1AdManager yodo1AdManager;
	public Yodo1KTPlaySDKManager yodo1KTPlaySDKManager;
	public KTPlay yodo1KTPlay;
	// ---------------------------
	
	public static bool IsDemo 
	{
		get
		{
			return false;
		}
	}

	public bool IsFirstPerson;
	
	[NonSerialized]
	private bool m_hasEndedGame = false;
	private bool wasLevelFullyBackLastFrame = true;
	private bool checkEnterWorldSpawns = false;
	/// <summary>
	/// Equals (0, 0.0625, -0.5): half a unit behind the origin and one sixteenth of a unit up.
	/// </summary>
	static public Vector3 startCharacterOffset
	{
		get
		{
			return -Vector3.forward * 0.5f + Vector3.up*0.0625f;
		}
	}

	/// <summary>
	/// Shifts the base offset forward by the spawn z; with characterSpawnOffsetInChunk at 12 it
	/// gives (0, 0.0625, 11.5).
	/// </summary>
	public Vector3 characterSpawnOffset
	{
		get
		{
			var offset = Game.startCharacterOffset;
			offset.z += characterSpawnOffsetInChunk;
			return offset;
		}
	}
	
	/// <summary>
	/// Returns 0 until Update has stamped the reset time, and never goes negative even if the clock
	/// is behind the stamp.
	/// </summary>
	public float unscaledTimeSinceReset
	{
		get
		{
			var time = Game.unscaledTime;

			if (unscaledTimeOfReset == float.MaxValue)
			{
				return 0;
			}

			return Mathf.Max(time - unscaledTimeOfReset, 0);
		}
	}
	
	/// <summary>
	/// Only ever extends the block; if input is blocked until 10 s and a 1 s block is asked for at
	/// 8 s, the end stays at 10. Zero or negative durations are ignored.
	/// </summary>
	public void DisableInputForTime(float forTime)
	{
		if (forTime > 0)
		{
			blockInputUntilTime = Mathf.Max(blockInputUntilTime, Game.unscaledTime + forTime);
		}
	}

	/// <summary>
	/// Also reports blocked while MainButtons says its processing indicator should be visible, not
	/// only during a timed block.
	/// </summary>
	public static bool BlockInput
	{
		get
		{
			if (Game.unscaledTime < blockInputUntilTime) return true;

			return MainButtons.ProcessingShouldBeVisible();
		}
	}

	/// <summary>
	/// Creates the popup pool on first use, detaches the popup from any parent, then sets rotation,
	/// text and colours before activating it last. The text colour is the combo colour mixed
	/// halfway to white and the outline 75% toward black; first-person view uses a 45 degree tilt
	/// and half the font size.
	/// </summary>
	public ScorePopup InstantiateScorePopup(Vector3 pos, int score, int comboNumber)
	{
		if (scorePopupPool == null)
		{
			var asset = scorePopupPrefab.GetComponent<PoolableAsset>();

			scorePopupPool = AssetPool.GetOrCreateAssetPoolForAsset(asset);
		}

		var popup = scorePopupPool.InstantiateNewPoolableAsset().GetComponent<ScorePopup>();
		
		popup.transform.SetParent(null, false);
		popup.StartPopup(pos, score);
		popup.transform.eulerAngles = IsFirstPerson ? new Vector3(45, 0, 0) : new Vector3(0, -90, 0);

		var fr = popup.GetComponent<FontRenderer>();

		fr.numberToInsert = score;
		fr.translationKey = Strings.ComboPointsFormat;
		fr.fontSize = IsFirstPerson ? 0.25f : 0.5f;

		var color = GetColorForCombo(comboNumber);

		fr.color = Color.Lerp(color, Color.white, 0.5f);
		fr.outlineColor = Color.Lerp(color, Color.black, 0.75f);

		popup.gameObject.SetActive(true);

		return popup;
	}

	public static float aspectRatio
	{
		get
		{
			// A debug option can force a portrait 9:16 ratio, 0.5625, whatever the real screen is.
			if (DebugOptions.Force_9x16_AspectRatio)
			{
				return 9f / 16;
			}
			return (float) Screen.width / (float) Screen.height;
		}
	}

	/// <summary>
	/// Prefers the main event system of the live Game and only falls back to EventSystem.current
	/// when no instance is set.
	/// </summary>
	public static UnityEngine.EventSystems.EventSystem eventSystem
	{
		get
		{
			if (s_instance != null)
				return s_instance.mainEventSystem;
			
			return UnityEngine.EventSystems.EventSystem.current;
		}
	}

	/// <summary>
	/// Combo numbers start at 1, so the lookup is shifted down by one and clamped through
	/// GetClampedElementOrDefault.
	/// </summary>
	public Color GetColorForCombo(int combo)
	{
		return comboColorCycle.GetClampedElementOrDefault(combo - 1);
	}
	
	/// <summary>
	/// 0 while the startup camera is showing; Update eases it to 1 afterwards, and
	/// IsDoingStartupOrTransitionOut stays true until it gets there.
	/// </summary>
	public float startupCameraTransitionOutAmount { get; private set; }

	public float characterSelectMenuAmount { get; private set; }
	public float worldSelectMenuAmount { get; private set; }
	public float stickerEditorMenuAmount { get; private set; }
	public float badgeSelectMenuAmount { get; private set; }
	/// <summary>
	/// Unlike the other amounts this runs 0 to 2: Update moves it toward 1 while settings are open,
	/// then onward to 2 when they close, and snaps it to 0 on reaching 2.
	/// </summary>
	public float settingsMenuAmount { get; private set; }
	public float holidayMenuAmount { get; private set; }
	public float languageSettingsMenuAmount { get; private set; }
	public float creditsSettingsMenuAmount { get; private set; }
	public float launcherInAmount { get; private set; }
	
	/// <summary>
	/// Adds the selection menu amounts, folds the 0..2 settings amount through LinearInverse and
	/// Abs before adding it, and clamps the total to 0..1.
	/// </summary>
	public float anySelectionMenuInAmount
	{
		get
		{
			var amount = characterSelectMenuAmount + worldSelectMenuAmount + stickerEditorMenuAmount + badgeSelectMenuAmount + holidayMenuAmount;
			
			amount += settingsMenuAmount.LinearInverse().Abs().LinearInverse();
			
			return Mathf.Clamp01(amount);
		}
	}

	public float worldPreviewAmount
	{
		get
		{
			return Mathf.Clamp01(worldSelectMenuAmount);
		}
	}
    
	public float anySelectionMenuWithCharacterInAmount
	{
		get
		{
			// Same sum as anySelectionMenuInAmount, except that on TV the settings menu does not
			// count, since the character stays in view there.
			var amount = characterSelectMenuAmount + worldSelectMenuAmount + stickerEditorMenuAmount + badgeSelectMenuAmount + holidayMenuAmount;

			if (!isTV)
			{
				amount += settingsMenuAmount.LinearInverse().Abs().LinearInverse();
			}
			
			return Mathf.Clamp01(amount);
		}
	}
	
	/// <summary>
	/// Quartic ease-in on a clamped input: 0.5 gives 0.0625 and 1 gives 1.
	/// </summary>
	public static float GetDistanceForTimeHalf(float time)
	{
		time = Mathf.Clamp01(time);
		return time*time*time*time;
	}

	/// <summary>
	/// Uses only the first half of transitionBackTotal, eased: a total of 0.25 maps to 0.5 and then
	/// to 0.0625, and any total of 0.5 or more gives 1, the level fully flown back.
	/// </summary>
	public float levelBackAmount
	{
		get
		{
			if (transitionWithWorldAlreadyIn)
			{
				return 0;
			}
			
			return GetDistanceForTimeHalf(Mathf.InverseLerp(0.0f, 0.5f, transitionBackTotal));
		}
	}

	public float transitionBackTotal
	{
		get
		{
			// Pulls the selection menu amount toward 1 as the launcher comes in; a selection
			// amount of 0.2 with launcherInAmount at 0.5 gives 0.6.
			return Mathf.Lerp(anySelectionMenuInAmount, 1.0f, Mathf.InverseLerp(0.0f, 1.0f, launcherInAmount));
		}
	}
	
	public bool HasPlayerStartedStepping
	{
		get
		{
			if (BiPed.Instance != null)
			{
				return BiPed.Instance.HasStartedStepping;
			}

			return false;
		}
	}
	
	/// <summary>
	/// Starts at -100 so that timeSincePlayerLastDied is large before any death.
	/// </summary>
	[NonSerialized] public float playerLastDiedAtTime = -100;
	
	public float stopRecordingAtTime = 2;
	public float timeSincePlayerLastDied { get { return Game.unscaledTime - playerLastDiedAtTime; } }
	
	public bool HasPlayerDied
	{
		get
		{
			return playerHasDiedThisRound;
		}
	}

	public bool HasEndedGame
	{
		get
		{
			return m_hasEndedGame;
		}
	}

	public void GameStarted()
	{
		m_hasEndedGame = false;
	}

	/// <summary>
	/// Only the first call after GameStarted or ReloadScene has any effect. When not cancelled it
	/// counts the game and submits leaderboards once the tutorial is passed, and it sends a
	/// game-over analytics event; the best-score text is refreshed in every case.
	/// </summary>
	public void GameEnded(bool canceledGames)
	{
		if (!m_hasEndedGame)
		{
			m_hasEndedGame = true;
			
			if (!canceledGames)
			{
				int distance = World.Instance.DistanceReachedBaseValue.Value;

				if (hasPassedTutorial)
				{
					Inventory.Instance.Games.Value++;

					int score = Score.Instance.score;

					// Timed worlds submit hundredths of a second instead of points: 12.345 s
					// becomes 1234.
					if (World.Instance.scoreType == World.ScoreType.TIMED)
					{
						score = Mathf.FloorToInt(Score.Instance.totalGameTime * 100);
					}

					Leaderboards.SubmitScore(Leaderboards.Scores, score);

					// The distance leaderboard is skipped in worlds whose checkpoints keep
					// growing.
					if (!World.Instance.everIncreasingCheckpointSize)
					{
						Leaderboards.SubmitScore(Leaderboards.DistanceReached, distance);
					}

					Yodo1CurrentAnalytics.onceCustomEventAppsflyer(Yodo1CurrentAnalytics.Yodo1Appsflyer_TutorialComplete);
				}
				
				UnityEngine.Analytics.Analytics.CustomEvent("gameOver", new Dictionary<string, object>
				{
					{ "points", Score.effectiveScore },
					{ "distance", distance },
					{ "world", World.Instance.name }
				});
			}

			Score.Instance.UpdateBestScoreText();
		}
	}

	/// <summary>
	/// The D key or the sticker editor forces recording whatever the player is doing.
	/// </summary>
	public bool forceRecord { get { return Input.GetKey (KeyCode.D) || stickerEditorMenu.shouldBeRecording; } }

	public bool ShouldStopRecording {
		get {
			// Unless recording is forced, it stops before the player starts stepping, or once they
			// have been dead for at least stopRecordingAtTime seconds.
			return !forceRecord && (!HasPlayerStartedStepping || (HasPlayerDied && timeSincePlayerLastDied >= stopRecordingAtTime));
		}
	}
	
	//--------------------------------------------------
	// MenuState Transitions and events

	// MenuState every state is in
	static public int GetMenuPositionSideness(MenuState mState)
	{
		// Places menus on a left-to-right line: settings -1, character select and launcher +1,
		// everything else 0. The menuState setter compares these to choose the whoosh direction.
		switch (mState)
		{
			case MenuState.Gameplay:
				return 0;
			case MenuState.CharacterSelect:
				return 1;
			case MenuState.Settings:
				return -1;
			case MenuState.LauncherSelect:
				return 1;
		}
		return 0;
	}

	/// <summary>
	/// Only written when menuState really changes, so it holds the state that came before the
	/// current one.
	/// </summary>
	public MenuState previousMenuState { get; private set; }

	public bool CanDeepLink
	{
		get
		{
			// Deep links are held off while a launch is under way, while the delivery truck blocks
			// them, or while an in-game menu is open.
			return !launcherMachine.hasStartedLaunch && !mainButtons.deliveryTruck.StopDeepLink && inGameMenuState == InGameMenuState.None;
		}
	}
	
	private MenuState __menuState;

	public MenuState menuState
	{
		get
		{
			return __menuState;
		}
		set
		{
			// A pause request is dropped outright when CanPause is false, and setting the current
			// state again does nothing.
			if (value == MenuState.Paused && !CanPause)
			{
				return;
			}
			
			var oldState = menuState;
			
			if (value != menuState)
			{
				previousMenuState = oldState;
				
				// Going from Settings (-1) to CharacterSelect (+1) gives 2 and plays the right
				// whoosh; the reverse plays the left one.
				int difference = Game.GetMenuPositionSideness(value) - Game.GetMenuPositionSideness(oldState);

				if (difference < 0)
				{
					Utils.PlayUI(GlobalReferences.Instance.uiCameraWooshLeft, 0.3f);
				} else if (difference > 0)
				{
					Utils.PlayUI(GlobalReferences.Instance.uiCameraWooshRight, 0.3f);
				}

				// Leaving the launcher moves the launcher, the dead body and the camera together
				// by the gap between the current and desired main-menu z offsets. When the camera
				// is above 6 units on its way to gameplay, the shift instead lines the camera up
				// with the main-menu position and marks the world as already in.
				if (oldState == MenuState.LauncherSelect)
				{
					var camOffset = Vector3.forward * (mainMenuCameraZOffset - desiredMainMenuCameraZOffset);
					var bipedOffset = camOffset;
					
					if (MainCamera.InstancePos.y > 6.0f && value == MenuState.Gameplay)
					{
						camOffset = Vector3.forward * (mainMenuCameraPosition.z - MainCamera.InstancePos.z);
						bipedOffset = Vector3.forward * (mainMenuCameraZOffset - BiPed.Instance.bellyCenter.z);
						transitionWithWorldAlreadyIn = true;
					}
					
					launcherMachine.transform.position += camOffset;
					
					var biPed = BiPed.ActiveDeadInstance;
					if (biPed != null)
						biPed.MoveWholeBody(bipedOffset);
					
					MainCamera.InstancePos += camOffset;
					
					MainCamera.overrideCameraState = new CameraState();
				}

				// Assigned only after the launcher shift above, which still needs to read the old
				// state and offsets.
				__menuState = value;

				// Turntable memory of the world-select entry is kept only within the character
				// select, sticker and badge family of menus.
				if (value != MenuState.CharacterSelect && value != MenuState.StickerEditor && value != MenuState.BadgeSelector)
				{
					characterTurnTable.enteredFromWorldSelect = false;
				}

				if (value != MenuState.Gameplay)
				{
					UnityEngine.Analytics.Analytics.CustomEvent("enteredMode"+value.ToString());
				}
				
				if (value == MenuState.WorldSelect || value == MenuState.StickerEditor)
				{
					// Opening these menus mid-run knocks the living player over with MenuSwap,
					// which PlayerDied treats as a cancelled game.
					if (HasPlayerStartedStepping && !HasPlayerDied)
					{
						characterTurnTable.enteredFromWorldSelect = true;
						BiPed.Instance.FallOver(BiPed.DeathType.MenuSwap);
					}

					if (value == MenuState.WorldSelect)
					{
						yodo1AdManager.refreshGachaAdButtonMenu();
					}
				}
				else if (value == MenuState.LauncherSelect)
				{
					if (!HasPlayerDied)
						BiPed.Instance.FallOver(BiPed.DeathType.MenuSwap);

					// Puts the launcher at the main-menu z offset so it appears where the camera
					// will look.
					launcherMachine.transform.position = Vector3.forward * mainMenuCameraZOffset;
				}
				else if (value == MenuState.CharacterSelect)
				{
					if (oldState == MenuState.WorldSelect)
					{
						characterTurnTable.enteredFromWorldSelect = true;
					}

					if (HasPlayerStartedStepping && !HasPlayerDied)
					{
						BiPed.Instance.FallOver(BiPed.DeathType.MenuSwap);
					}

					// Coming back from the badge selector keeps the current character order
					// instead of re-sorting it.
					if (oldState != MenuState.BadgeSelector)
					{
						characterTurnTable.SortCharacterOrder();
					}
				}
				else if (value == MenuState.Settings)
				{
					languageSettingsMenuAmount = 0;
					creditsSettingsMenuAmount = 0;

					settingsSubState = SettingsSubState.Main;

					// Remove all cars behind post launch scene
					for (int i = carsRoot.childCount - 1; i >= 0; i--)
					{
						var c = carsRoot.GetChild(i).GetComponent<Car>();

						if (c != null && (c.hasDecidedToCrossCrossing || c.isOnMainRoad))
						{
							// Only cars more than one unit behind the main-menu lookat are
							// removed; cars ahead stay.
							if (c.transform.position.z < mainMenuCameraLookat.z - 1)
							{
								c.transform.DestroyObject(true);
							}
						}
					}
				}
				else if (value == MenuState.Paused)
				{
					if (speedUpTextAnimator != null && speedUpTextAnimator.gameObject.activeSelf)
					{
						speedUpTextAnimator.gameObject.SetActive(false);
					}
				}
				else if (value == MenuState.BadgeSelector)
				{
					badgeSelectMenu.SortBadgeOrder();
				}

				// Stamped on entering and on leaving pause; desiredTimeScale ramps time back in
				// from this moment.
				if (oldState == MenuState.Paused || value == MenuState.Paused)
				{
					lastPausedAtUnscaledTime = Game.unscaledTime;
				}
			}
		}
	}

	public WorldType currentWorldType { get; set; }

	public bool IsInGameplay
	{
		get
		{
			// True only once the state is Gameplay and every menu blend amount has settled to 0
			// and startup has finished; the setter goes through SetIsInState.
			return (menuState == MenuState.Gameplay && characterSelectMenuAmount == 0 && 
					worldSelectMenuAmount == 0 && settingsMenuAmount == 0 && holidayMenuAmount == 0 && 
					launcherInAmount == 0 && !IsDoingStartupOrTransitionOut);
		}
		set
		{
			SetIsInState(MenuState.Gameplay, value);
		}
	}

	public void SetIsInState(MenuState mState, bool value)
	{
		// Does nothing if the state already matches. Leaving sticker or badge goes back to
		// character select; leaving any state goes to world select when that came before it or
		// when character select was entered from there; anything else falls back to gameplay.
		if ((menuState == mState) != value)
		{
			if (value) // If we want to be in the destination state
			{
				menuState = mState;
			}
			else
			{
				if (mState == MenuState.StickerEditor || mState == MenuState.BadgeSelector)
				{
					menuState = MenuState.CharacterSelect;
				}
				else if (previousMenuState == MenuState.WorldSelect || (mState == MenuState.CharacterSelect && characterTurnTable.enteredFromWorldSelect))
				{
					menuState = MenuState.WorldSelect;
				}
				else
				{
					menuState = MenuState.Gameplay;
				}
			}
		}
	}

	public bool IsPaused
	{
		get { return menuState == MenuState.Paused; }
		set
		{
			SetIsInState(MenuState.Paused, value);
		}
	}

	public bool CanPause
	{
		get
		{
			// Pausing needs settled gameplay, a live player who is not reviving, no in-game menu
			// and no existing pause.
			return !IsPaused && IsInGameplay && BiPed.Instance != null && !HasPlayerDied && !BiPed.Instance.isReversingDeath && inGameMenuState == InGameMenuState.None;
		}
	}
	
	public bool CanQuit { get { return menuState == MenuState.WorldSelect; } }
	
	public void Quit()
	{
		// Moves the Android task to the background through the Java bridge instead of ending the
		// process.
		using (var jo = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (var activityJo = jo.GetStatic<AndroidJavaObject> ("currentActivity")) {
				activityJo.Call<bool> ("moveTaskToBack", true);
			}
		}
	}

	public bool IsInLauncherSelect
	{
		get { return menuState == MenuState.LauncherSelect; }
		set
		{
			SetIsInState(MenuState.LauncherSelect, value);
		}
	}
	
	public bool IsInCharacterSelect
	{
		get { return menuState == MenuState.CharacterSelect; }
		set
		{
			SetIsInState(MenuState.CharacterSelect, value);
		}
	}

	public bool IsInWorldSelect
	{
		get { return menuState == MenuState.WorldSelect; }
		set
		{
			SetIsInState(MenuState.WorldSelect, value);
			// Also refreshes the social SDK button after every change.
			yodo1KTPlaySDKManager.updateKTPlayButon();
		}
	}

	/// <summary>
	/// Zeroing the amount skips the usual half-second ease out of world select.
	/// </summary>
	public void SnapOutOfWorldSelect()
	{
		IsInWorldSelect = false;
		worldSelectMenuAmount = 0;
	}
	
	public bool IsInStickerEditor
	{
		get { return menuState == MenuState.StickerEditor; }
		set
		{
			SetIsInState(MenuState.StickerEditor, value);
		}
	}
	
	public bool IsInBadgeSelect
	{
		get { return menuState == MenuState.BadgeSelector; }
		set
		{
			SetIsInState(MenuState.BadgeSelector, value);
		}
	}
	
	public bool IsInHolidayMenu
	{
		get { return menuState == MenuState.HolidayMenu; }
		set
		{
			if (value)
			{
				// previousMenuState is read before SetIsInState runs, so the tag records the state
				// that preceded the current one.
				if (previousMenuState == MenuState.Gameplay)
				{
					Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_ChineseNewYear_Button, 
						new Dictionary<string, object>{ { "GAMEENG", 1} });
				}
				else if (previousMenuState == MenuState.CharacterSelect)
				{
					Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_ChineseNewYear_Button, 
						new Dictionary<string, object>{ { "CharacterSelect", 1} });
				}
				else
				{
					Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_ChineseNewYear_Button, 
						new Dictionary<string, object>{ { "KTPlay", 1} });
				}
			}
			
			SetIsInState(MenuState.HolidayMenu, value);
		}
	}
	
	public bool IsInSettings
	{
		get { return menuState == MenuState.Settings; }
		set
		{
			SetIsInState(MenuState.Settings, value);
		}
	}

	public SettingsSubState settingsSubState { get; set; }

	//--------------------------------------------------
	// Inganeme Menu State
	
	public InGameMenuState inGameMenuState { get; private set; }
	
	public bool IsSelectingLanguage
	{
		get { return settingsSubState == SettingsSubState.Language; }
		set
		{
			// Only acts on a change; clearing the flag always returns to the Main sub-state, even
			// from a different sub-page.
			if (value != IsSelectingLanguage)
			{
				if (value)
				{
					settingsSubState = SettingsSubState.Language;
				}
				else
				{
					settingsSubState = SettingsSubState.Main;
				}
			}
		}
	}
	
	public bool IsViewingCredits
	{
		get { return settingsSubState == SettingsSubState.Credits; }
		set
		{
			if (value != IsViewingCredits)
			{
				if (value)
				{
					settingsSubState = SettingsSubState.Credits;
				}
				else
				{
					settingsSubState = SettingsSubState.Main;
				}
			}
		}
	}

	public void ShowInGameMenu(InGameMenuState stateToShow)
	{
		// In-game menus open only in settled gameplay with a live player; None is ignored here and
		// is set through ExitInGameMenu instead.
		if (IsInGameplay && !HasPlayerDied && stateToShow != InGameMenuState.None)
		{
			if (stateToShow != InGameMenuState.MissionStand)
			{
				UnityEngine.Analytics.Analytics.CustomEvent("inGameUpsell", new Dictionary<string, object>
					{
							{ "upsell", stateToShow.ToString () }
					});
			}
			
			inGameMenuState = stateToShow;
		}
	}
	public void ExitInGameMenu()
	{
		inGameMenuState = InGameMenuState.None;
	}
	public void ExitSettings()
	{
		// Backs out one level per call: a sub-page returns to the main settings page, and the main
		// page closes only once it has fully opened, so presses during the ease-in do nothing.
		if (settingsSubState != SettingsSubState.Main)
		{
			settingsSubState = SettingsSubState.Main;
		}
		else if (settingsMenuAmount >= 1)
		{
			IsInSettings = false;
		}
	}
	
	//--------------------------------------------------
	
	private static bool IsLowPowerModeEnabled()
	{
		return false;
	}

	private static bool ShouldMuteMusic()
	{
		return false;
	}

	public bool isLowPowerEnabled
	{
		get
		{
			return IsLowPowerModeEnabled();
		}
	}

	private bool m_useLowResShadows = false;
	public bool useLowResShadows
	{
		get
		{
			return m_useLowResShadows;
		}
	}

	private bool m_useLessShadows = false;	
	public bool useLessShadows
	{
		get
		{
			return m_useLessShadows;
		}
	}

	public static Game Instance
	{
		get
		{
			if (s_instance == null)
			{
				// Falls back to a scene search only while Awake has not yet set the instance.
				s_instance = FindObjectOfType<Game>();
			}

			return s_instance;
		}
	}

	public static int LengthPerChunk
	{
		get
		{
			return World.Instance.chunkLength;
		}
	}

	public bool DontDrawBackground
	{
		get
		{
			// The background is dropped once the sticker editor is more than half open, or when a
			// debug option forces it.
			return stickerEditorMenuAmount > 0.5f || DebugOptions.ForceDontDrawBackground;
		}
	}

	public void DoTimeSlowdown()
	{
		// Restarts timeSlowdownCurve from now and applies the new scale at once instead of waiting
		// for Update.
		timeSlowdownStartingAtTime = Game.unscaledTime;
		Time.timeScale = desiredTimeScale;
	}
	
	public float gameplayTimeScale
	{
		get
		{
			if (HasPlayerStartedStepping && !HasPlayerDied)
			{
				// Speed-up multipliers apply only during a live run; the index is clamped by the
				// lookup helper.
				return World.Instance.incrementalSpeeds.GetClampedElementOrDefault(currentSpeedupIndex);
			}

			return 1;
		}
	}

	public float desiredTimeScale
	{
		// Pause gives 0. Otherwise it multiplies an unpause ramp, a stop-time freeze, the revive
		// dip, the speed-up level, the slowdown curve and the debug scale; 0.3 s after unpausing
		// the ramp is 0.5, so a speed level of 1.2 gives 0.6.
		get
		{
			if (menuState == MenuState.Paused)
			{
				return 0;
			}

			var scale = 1.0f;

			if (lastPausedAtUnscaledTime > 0)
			{
				// The ramp goes from 0 at 0.1 s to 1 at 0.5 s after lastPausedAtUnscaledTime;
				// Update restamps that every paused frame, so the ramp starts when the pause ends.
				scale *= Mathf.InverseLerp(lastPausedAtUnscaledTime + 0.1f, lastPausedAtUnscaledTime + 0.5f, unscaledTime);
			}

			if (Game.unscaledTime < stopTimeUntil)
			{
				scale = 0;
			}
			else
			{
				if (HasPlayerDied)
				{
					if (BiPed.Instance != null && BiPed.Instance.isReversingDeath)
					{
						// Restamping the slowdown start on every revive frame keeps
						// slowdownEffectTimeScale evaluating timeSlowdownCurve at its very
						// beginning for as long as the revive runs.
						timeSlowdownStartingAtTime = Game.unscaledTime;
						
						// Have letterbox & resurrection slow down
						var resurrectingProgress = Mathf.InverseLerp(0.75f, 1.0f, BiPed.Instance.amountThroughResurection) + Mathf.InverseLerp(0.25f, 0, BiPed.Instance.amountThroughResurection);

						scale *= Mathf.Lerp(1.0f, 0.25f, resurrectingProgress);
					}
				}
				else
				{
					scale *= CheckSlowdownFromStretchedFeet();
				}

				scale *= gameplayTimeScale;
				
				scale *= slowdownEffectTimeScale;
			}

			return scale * debugTimeScale;
		}
	}
	
	public void StopTime(float forSeconds)
	{
		// Extends the freeze and never shortens it, then applies the new scale at once.
		stopTimeUntil = Mathf.Max(stopTimeUntil, Game.unscaledTime + forSeconds);
		Time.timeScale = desiredTimeScale;
	}

	public float CheckSlowdownFromStretchedFeet()
	{
		return 1.0f;
	}
	
	private float slowdownFromLegStretch = 1;

	public bool isDoingDeathSlowdown
	{
		get
		{
			// Worlds with automatic revive never use the death slowdown; otherwise it lasts for
			// the length of timeSlowdownCurve after death.
			if (World.Instance.AutoRevive) { return false; }

			if (HasPlayerDied)
			{
				if (BiPed.Instance != null)
				{	
					return timeSincePlayerLastDied < Utils.GetAnimationCurveLength(timeSlowdownCurve);
				}
			}

			return false;
		}
	}
	
	public static float debugTimeScale
	{
		get
		{
			// Super slow motion takes precedence: 0.1 instead of 0.5 when both options are on.
			var scale = 1.0f;
			
			if (DebugOptions.SuperSlomo)
			{
				scale *= 0.1f;
			}
			else if (DebugOptions.Slomo)
			{
				scale *= 0.5f;
			}
			
			return scale;
		}
	}

	/// <summary>
	/// Written twice per cycle: Update sets the real frame time times the debug scale, and
	/// FixedUpdate sets the real time of one fixed step.
	/// </summary>
	public static float unscaledDeltaTime { get; private set; }
	
	public static float unscaledTime
	{
		get
		{
			// Builds on the value stored at the last Update and adds real time since then times
			// the debug scale; stored 100 at real time 90, read at real time 92 in slow motion,
			// gives 101. Re-basing each Update keeps it continuous when the scale changes.
			return s_currentDebugUnscaledTime + (Time.unscaledTime - s_realStoredUnscaledTime) * debugTimeScale;
		}
	}

	private float stopTimeUntil = -1;
	
	/// <summary>
	/// Distance at world z = 0; Awake and ReloadScene set it to checkpoint chunk times chunk length
	/// so world positions and distances convert with a single addition.
	/// </summary>
	[NonSerialized]
	public int distanceReachedAtStartScene = 0;

	/// <summary>
	/// Negative means no slowdown has started; slowdownEffectTimeScale ignores the curve until this
	/// is 0 or more.
	/// </summary>
	private float timeSlowdownStartingAtTime = -1;
	public AnimationCurve timeSlowdownCurve;

	public float slowdownEffectTimeScale
	{
		get
		{
			var scale = 1.0f;

			// After a death that was not a stretch, the start is pushed to the time of death with
			// Max, so it never moves backwards; the scale is then timeSlowdownCurve at the seconds
			// since that start.
			if (!World.Instance.AutoRevive)
			{
				if (BiPed.Instance != null && HasPlayerDied)
				{
					if (BiPed.Instance.deathType != BiPed.DeathType.Stretch)
					{
						timeSlowdownStartingAtTime = Mathf.Max(timeSlowdownStartingAtTime, BiPed.Instance.unscaledTimeOfDeath);
					}
				}
			
				if (timeSlowdownStartingAtTime >= 0)
				{
					var slowTimeT = Game.unscaledTime - timeSlowdownStartingAtTime;
					scale *= timeSlowdownCurve.Evaluate(slowTimeT);
				}
			}
			
			return scale;
		}
	}
	
	public bool enableChunkTest;
	public int runTestStartIndex;
	public int runTestEndIndex;

	public int currentCostumeIndex { get { return Inventory.Instance.SelectedCharacter.Value; } }

	/// <summary>
	/// Ease-in-out built from two quartic halves: 0.25 gives 0.03125, 0.5 gives 0.5 and 0.75 gives
	/// 0.96875.
	/// </summary>
	public static float GetDistanceForTime(float time)
	{
		if (time < 0.5f)
			return Mathf.Lerp(0, 0.5f, GetDistanceForTimeHalf(Mathf.InverseLerp(0, 0.5f, time)));
		else
			return Mathf.Lerp(1f, 0.5f, GetDistanceForTimeHalf(Mathf.InverseLerp(1f, 0.5f, time)));
	}

	public static float GetDistanceForTimeHalfInverted(float time)
	{
		// Mirrors the quartic into an ease-out by inverting both input and output with
		// LinearInverse.
		return GetDistanceForTimeHalf(time.LinearInverse()).LinearInverse();
	}
	
	public void PlayerDied()
	{
		// Timed worlds rank lower times as better; the very first recorded best does not raise the
		// new-best flag, while beating a best of 30 with 25 does.
		if (World.Instance.scoreType == World.ScoreType.TIMED)
		{
			if (BiPed.Instance.deathType != BiPed.DeathType.MenuSwap)
			{
				var inventory = Inventory.Instance;

				var noBestScoreYet = inventory.BestScore.Value <= 0;

				if (noBestScoreYet || score.score < inventory.BestScore.Value)
				{
					if (!noBestScoreYet)
						score.isNewBest = true;

					inventory.BestScore.Value = score.score;
				}
			}
		}

		Score.Instance.UpdateBestScoreText();
		
		playerHasDiedThisRound = true;
		
		playerLastDiedAtTime = Game.unscaledTime;

		if (speedUpTextAnimator != null && speedUpTextAnimator.gameObject.activeSelf)
		{
			speedUpTextAnimator.gameObject.SetActive(false);
		}
		
		// Deaths caused by a menu switch end the game as cancelled, so no leaderboard or analytics
		// submission happens.
		if (BiPed.Instance.deathType == BiPed.DeathType.MenuSwap) GameEnded(true);

		// Drops any camera offset override and snaps the main-menu offset to its desired value so
		// the death camera pulls back to the body.
		overridenMainMenuCameraZOffset = float.MinValue;
		this.mainMenuCameraZOffset = this.desiredMainMenuCameraZOffset;

		RealtimeScoreSharing.UpdateShareData();
		
		mainButtons.ResetMenuButtons();
		
		Mission.Instance.OnFall();
	}

	public float currentCameraLerpBetweenInGameAndMenu
	{
		get
		{
			// Unclamped: 0 at the gameplay camera x, 1 at the pre-game camera x, and beyond either
			// end if the camera overshoots.
			return Utils.InverseLerpUnclamped(GetCurrentGameplayCameraPosition(BiPed.InstancePos).x, preGameCameraPosition.x, MainCamera.InstancePos.x);
		}
	}

	/// <summary>
	/// Uses camera 0 at the spawn point, pulled back by the starting distance so it matches the
	/// view from distance 0.
	/// </summary>
	public Vector3 tutorialCameraPosition { get { return GetGameplayCameraPosition(characterSpawnOffset - Vector3.forward * distanceReachedAtStartScene, 0); } }
	public Quaternion tutorialCameraRotation { get { return Quaternion.LookRotation(GetGameplayCameraLookat(Vector3.zero, 0) - GetGameplayCameraPosition(Vector3.zero, 0), Vector3.up) * gameplayRotationOffset; } }

	public Vector3 checkpointStartCameraPosition { get { return GetCurrentGameplayCameraPosition(characterSpawnOffset); } }
	public Quaternion checkpointStartCameraRotation { get { return Quaternion.LookRotation(GetCurrentGameplayCameraLookat(characterSpawnOffset) - GetCurrentGameplayCameraPosition(characterSpawnOffset), Vector3.up) * gameplayRotationOffset; } }

	public Vector3 GetCurrentGameplayCameraPosition(Vector3 characterPos)
	{
		// Checkpoint cameras pick one camera per chunk and blend to the next chunk's camera
		// between 20% and 95% of the way through. With a chunk length of 100 and z at 57.5, the
		// fraction is 0.575 and the blend is 0.5.
		if (World.Instance.useCheckpointCameras)
		{
			// The chunk index comes from distance while the in-chunk fraction comes from raw z;
			// the two agree because distanceReachedAtStartScene is always a whole number of
			// chunks.
			var chunkIndex = GetDistanceForWorldPosition(characterPos.z) / LengthPerChunk;
			var cameraIndex1 = levelChunks.GetGameplayCameraIndexForChunk(chunkIndex);
			var cameraIndex2 = levelChunks.GetGameplayCameraIndexForChunk(chunkIndex + 1);
			
			// Linearly transition between chunk based cameras
			return Vector3.Lerp(GetGameplayCameraPosition(characterPos, cameraIndex1), GetGameplayCameraPosition(characterPos, cameraIndex2), Mathf.InverseLerp(0.2f, 0.95f, Mathf.Repeat(characterPos.z, LengthPerChunk) / LengthPerChunk));
		}
		
		// Without checkpoint cameras it blends from camera 0 to camera 1 over
		// playerCameraTransitionDist, and Vector3.Lerp holds camera 1 beyond that.
		return Vector3.Lerp(GetGameplayCameraPosition(characterPos, 0), GetGameplayCameraPosition(characterPos, 1), characterPos.z / World.Instance.playerCameraTransitionDist);
	}
	
	public Vector3 GetCurrentGameplayCameraLookat(Vector3 characterPos)
	{
		if (World.Instance.useCheckpointCameras)
		{
			var chunkIndex = GetDistanceForWorldPosition(characterPos.z) / LengthPerChunk;
			var cameraIndex1 = levelChunks.GetGameplayCameraIndexForChunk(chunkIndex);
			var cameraIndex2 = levelChunks.GetGameplayCameraIndexForChunk(chunkIndex + 1);
			
			// Linearly transition between chunk based cameras
			return Vector3.Lerp(GetGameplayCameraLookat(characterPos, cameraIndex1), GetGameplayCameraLookat(characterPos, cameraIndex2), Mathf.InverseLerp(0.2f, 0.95f, Mathf.Repeat(characterPos.z, LengthPerChunk) / LengthPerChunk));
		}

		return Vector3.Lerp(GetGameplayCameraLookat(characterPos, 0), GetGameplayCameraLookat(characterPos, 1), characterPos.z / World.Instance.playerCameraTransitionDist);
	}

	public Vector3 GetGameplayCameraPosition(Vector3 characterPos, int index)
	{
		return characterPos + World.Instance.CamPos(index);
	}
	
	public Vector3 GetGameplayCameraLookat(Vector3 characterPos, int index)
	{	
		var camLookat = Vector3.up; // Camera needs to be in fairly high up otherwise bus drawing backwards can be seen clipping

		// Landscape screens look a quarter unit further ahead of the character.
		if (Game.aspectRatio > 1)
			camLookat += Vector3.forward * 0.25f;
		
		return camLookat + characterPos + World.Instance.CamOffset(index); // Look at overtop of character
	}

	public static bool loadThingsInstantly
	{
		get
		{
			// True only for the first three frames, so start-up loads can skip their animations.
			return Time.frameCount < 3;
		}
	}

	public bool IsInStartupCamera
	{
		get
		{
			return m_IsInStartupCamera;
		}
		set
		{
			m_IsInStartupCamera = value;
		}
	}

	public bool IsDoingStartupOrTransitionOut
	{
		get
		{
			// Startup counts as running while the bootup animation exists, the startup camera is
			// on, or the transition out has not reached 1.
			return bootupAnimation != null || IsInStartupCamera || startupCameraTransitionOutAmount < 1;
		}
	}

	public Quaternion startupCameraRotation
	{
		get
		{
			return Quaternion.LookRotation(startupCameraLookDir) * startupCameraRotationOffset;
		}
	}

	/// <summary>
	/// Written by the menuState setter, PlayerDied, ReloadScene and the override easing in Update;
	/// the main-menu camera and settings scenery follow it.
	/// </summary>
	public float mainMenuCameraZOffset { get; private set; }

	public float desiredMainMenuCameraZOffset
	{
		get
		{
			// Starts from the spawn z, prefers the body's belly z when a body exists, lets an
			// active override win, then subtracts the pre-game lookat z. A belly at 20 with lookat
			// z 3 gives 17, and the result never drops below -0.5.
			var zOffset = characterSpawnOffsetInChunk;

			if (BiPed.Instance != null)
			{
				zOffset = BiPed.Instance.bellyCenter.z;
			}

			if (overridenMainMenuCameraZOffset > -10)
			{
				zOffset = overridenMainMenuCameraZOffset;
			}

			return Mathf.Max(startCharacterOffset.z, zOffset - preGameCameraLookat.z);
		}
	}

	public Vector3 mainMenuCameraLookat
	{
		get
		{
			return preGameCameraLookat + Vector3.forward * mainMenuCameraZOffset;
		}
	}

	public Vector3 mainMenuCameraPosition
	{
		get
		{
			return preGameCameraPosition + Vector3.forward * mainMenuCameraZOffset;
		}
	}

	public CameraState pauseMenuCameraState
	{
		get
		{
			// Frames the head from a fixed offset; the lookat z offset grows with aspect ratio on
			// landscape screens, and the position's z offset takes the sign of the side the
			// gameplay camera is on.
			var state = new CameraState();

			var gameplayLookat = GetCurrentGameplayCameraLookat(BiPed.InstancePos);
			var gameplayPosition = GetCurrentGameplayCameraPosition(BiPed.InstancePos);

			// Fallback lookat 1.5 units up at the body's z, used when there is no body or head.
			var lookat = new Vector3(0, 1.5f, BiPed.InstancePos.z);

			if (BiPed.Instance != null && BiPed.Instance.head != null)
			{
				var lookatOffset = pauseMenuHeadCameraLookatOffset;
				lookatOffset.z *= Mathf.Max(aspectRatio, 1);

				lookat = BiPed.Instance.headCenter + lookatOffset;
			}

			state.fov = defaultFieldOfView;
			state.pos = lookat + new Vector3(pauseMenuHeadCameraPositionOffset.x, pauseMenuHeadCameraPositionOffset.y, pauseMenuHeadCameraPositionOffset.z * Mathf.Sign(gameplayPosition.z - gameplayLookat.z));
			state.rot = Quaternion.LookRotation(lookat - state.pos, Vector3.up);

			return state;
		}
	}

	void Awake()
	{
		// Assigns the singleton early and sets time scale and camera callbacks before anything
		// reads them. It then builds the launch ground collider and the SDK objects, so the rest
		// of the scene can use them from Start onward.
		if (countdownAnimation != null)
		{
			countdownAnimation.gameObject.SetActive(false);
		}

		characterSpawnOffsetInChunk = 0;

		Application.targetFrameRate = 60;

		s_instance = this;

		Time.timeScale = desiredTimeScale;

		youDied.SetActive(false);

		// The camera and logo movers ask these callbacks for their targets and report each
		// transform change back.
		cameraMover.callback = DesiredCameraPositioning;
		cameraMover.onTransformChanged = CameraTransformUpdated;

		if (logoMover != null)
		{
			logoMover.callback = DesiredLogoPositioning;
			logoMover.onTransformChanged = LogoTransformUpdated;
		}

		if (IsInStartupCamera)
		{
			startupCameraTransitionOutAmount = 0;
		}
		else
		{
			startupCameraTransitionOutAmount = 1;
		}

		Achievements.Instance.CheckAchievements();

		// Wraps the saved world index with Mod so an out-of-range or negative value still names a
		// real world; a mode switch can replace it, and the new index is saved back.
		currentWorldType = (WorldType)Utils.Mod(Inventory.Instance.SelectedWorldType.Value, World.worlds.Length);

		var worldType = currentWorldType;

		if (Unlockable.NewModeSwitch(ref worldType))
		{
			currentWorldType = worldType;
			Inventory.Instance.SelectedWorldType.Value = Array.FindIndex(World.worlds, x => x.worldType == currentWorldType);
		}

		int chunkIndex = World.Instance.LastCheckpointChunk;
		// World z 0 becomes the start of the last checkpoint chunk.
		distanceReachedAtStartScene = chunkIndex * LengthPerChunk;

		levelChunks.SetBaseChunkIndex(chunkIndex, false);

		var groundObject = new GameObject("LaunchModeGround");
		groundObject.transform.SetParent(transform);
		// A unit box centred 0.5 below its origin has its top face at the object's own y, so after
		// the 50 x 50 x 5000 scale Update can set the walking surface simply by moving the
		// transform.
		Utils.GetOrCreateComponent<BoxCollider>(groundObject).center = new Vector3(0, -0.5f, 0.4f);
		groundObject.layer = (int)Layers.Default;

		launchModeGround = groundObject.transform;
		launchModeGround.localScale = new Vector3(50, 50, 5000);

		sparklePool = AssetPool.GetOrCreateAssetPoolForAsset(sparklePoolable);

		buildVersion.SetActualText(Application.version);

		if (bootupAnimation != null)
		{
			bootupAnimation.gameObject.SetActive(true);
		}

		inputBlocker.SetActive(false);

		m_useLowResShadows = true;

		if (restorePurchasesButton != null)
		{
			restorePurchasesButton.gameObject.SetActive(false);
		}

		// Demo-only and full-version-only objects are switched by tag once, at start-up.
		var taggedObjects = GameObject.FindGameObjectsWithTag("DemoBuildOnly");
		for (int i = 0; i < taggedObjects.Length; i++)
		{
			taggedObjects[i].SetActive(IsDemo);
		}

		taggedObjects = GameObject.FindGameObjectsWithTag("FullVersionOnly");
		for (int i = 0; i < taggedObjects.Length; i++)
		{
			taggedObjects[i].SetActive(!IsDemo);
		}

		if (bootupAnimation != null)
		{
			var icon = Utils.FindDirectChild(bootupAnimation.transform, "Icon");

			if (icon != null)
			{
				icon.localScale = Vector3.one * 10;
			}
		}

		// The SDK components are added at run time under the root transform; the social SDK gets
		// its own separate object.
		var sdkObject = new GameObject("Yodo1SDK");
		sdkObject.transform.parent = rootTransform;
		sdkObject.AddComponent<Yodo1Unity.Yodo1U3dSDK>();

		yodo1Control = sdkObject.AddComponent<Yodo1Control>();
		yodo1AdManager = sdkObject.AddComponent<Yodo1AdManager>();
		yodo1KTPlaySDKManager = sdkObject.AddComponent<Yodo1KTPlaySDKManager>();

		yodo1Control.ChangeLogo();

		var ktPlayObject = new GameObject("KTPlay");
		yodo1KTPlay = ktPlayObject.AddComponent<KTPlay>();
	}

	public int GetDistanceForWorldPosition(float zPos)
	{
		// Floors the z before adding; with a start distance of 300, z 12.7 gives 312.
		return distanceReachedAtStartScene + Mathf.FloorToInt(zPos);
	}

	public float GetWorldFromDistance(int distance)
	{
		// The inverse of the above without any flooring; distance 312 with start 300 gives z 12.
		return distance - distanceReachedAtStartScene;
	}

	public float GetWorldPositionForDistanceReached(int distanceReached)
	{
		// Growing-checkpoint worlds use the far edge of the matching crack when the ground has
		// one; otherwise plain subtraction is used.
		if (World.Instance.everIncreasingCheckpointSize)
		{
			var crack = mainPlayerGround.FindCrackWithIndex(distanceReached + 1024);

			if (crack != null)
			{
				return crack.maxPos;
			}
		}

		return GetWorldFromDistance(distanceReached);
	}

	void UpdateSpawnOffset()
	{
		float spawnOffset = 0;

		// Runs each Update until a position is found. In growing-checkpoint worlds it waits for
		// the checkpoint crack to exist and writes 0 meanwhile; other worlds use checkpoint
		// distance minus start distance, so 350 with start 300 gives 50.
		if (!hasFoundCorrectSpawnPos)
		{
			if (World.Instance.everIncreasingCheckpointSize)
			{
				var crack = mainPlayerGround.FindCrackWithIndex(World.Instance.LastCheckpointDistance + 1024);

				if (crack != null)
				{
					// Spawns 0.2 units past the crack's far edge.
					spawnOffset = crack.maxPos + 0.2f;
					hasFoundCorrectSpawnPos = true;
				}
			}
			else
			{
				spawnOffset = World.Instance.LastCheckpointDistance - distanceReachedAtStartScene;
				hasFoundCorrectSpawnPos = true;
			}

			characterSpawnOffsetInChunk = spawnOffset;
		}
	}

	public void ReloadScene()
	{
		// Resets round state, picks the world from the saved selection, re-bases distances on that
		// world's last checkpoint chunk, and shifts everything that keeps world positions by the
		// change in start distance.
		playerHasDiedThisRound = false;
		m_hasEndedGame = false;
		
		bool liveResurect = false;
		m_hasEndedGame = false;

		World oldWorld = World.GetWorldForType(currentWorldType);
		
		currentWorldType = (WorldType)Utils.Mod(Inventory.Instance.SelectedWorldType.Value, World.worlds.Length);

		World world = World.GetWorldForType(currentWorldType);
		
		numGamesSinceStartup++;
		numGamesSinceLoadedMode++;
		startedInputRecordingAtFixedFrame = 0;
		startedInputPlaybackAtFixedFrame = 0;
				
		currentSpeedupIndex = 0;
		
		unscaledTimeOfReset = float.MaxValue;
		unscaledTimeOfLevelLoad = unscaledTime;

		int chunkIndex = world.LastCheckpointChunk;
		int distToSpawn = chunkIndex * World.Instance.chunkLength;

		// Keeps things at the same distance after re-basing: with the start moving from 300 to
		// 200, an object at z 10 (distance 310) moves forward 100 to z 110.
		var moveCharactersAndCamBy = Vector3.back * (distToSpawn - distanceReachedAtStartScene);

		yodo1Control.startingPoint = distToSpawn;

		// A world change rebuilds everything in place, so nothing is shifted and the per-mode game
		// counter restarts.
		if (oldWorld != world)
		{
			moveCharactersAndCamBy = Vector3.zero;
			numGamesSinceLoadedMode = 0;
		}
		
		// The camera is left alone while a character or world selection menu is still showing.
		if (Instance.characterSelectMenuAmount <= 0 && Instance.worldSelectMenuAmount <= 0)
		{
			MainCamera.InstanceTransform.position += moveCharactersAndCamBy;
		}

		distanceReachedAtStartScene = distToSpawn;
		
		// Restores normal speed before clearing assets and reseeding randomised level parts.
		Time.timeScale = 1;
		TaggedAssets.Instance.ClearAssets();

		RandomisedLevelComponent.ClearTopLevelSeed();
		
		levelChunks.SetBaseChunkIndex(chunkIndex, liveResurect);

		foreach (var car in carsRoot.EachChildTransform())
		{
			car.position += moveCharactersAndCamBy;
		}
		
		mainPlayerGround.ResetCracks();

		foreach (var ground in opponentPlayerGrounds)
		{
			ground.ResetCracks();
		}
		
		// Clearing the flag and calling UpdateSpawnOffset at once sets the spawn before the
		// turntable and world select menu are placed at it.
		hasFoundCorrectSpawnPos = false;
		
		UpdateSpawnOffset();

		hasChosenCamera = false;

		characterTurnTable.Reload();
		
		worldSelectMenu.transform.position = Vector3.forward * characterSpawnOffsetInChunk;
		
		if (MainButtons.Instance.gameplayRecorder != null)
		{
			MainButtons.Instance.gameplayRecorder.ResetRecorder();
		}
		
		if (otherPlayers != null)
		{
			otherPlayers.Offset(moveCharactersAndCamBy);
		}
		
		OnesieUpsell.ResetScene(moveCharactersAndCamBy);
		MissionStand.ResetScene(moveCharactersAndCamBy);
		CostumeUpsell.ResetScene(moveCharactersAndCamBy);
		
		ObstacleObject.ResetScene(moveCharactersAndCamBy);

		s_sceneReloads++;

		overridenMainMenuCameraZOffset = float.MinValue;
		
		// World select snaps the main-menu offset to its desired value; other states move it with
		// the world so the camera does not jump.
		if (IsInWorldSelect)
		{
			mainMenuCameraZOffset = desiredMainMenuCameraZOffset;
		}
		else
		{
			mainMenuCameraZOffset += moveCharactersAndCamBy.z;
		}

		LightingSettings.Instance.OffsetEffects(moveCharactersAndCamBy);
		
		UpdatePositionInFrontOfCameraComponents();
		
		thisGame.Reset ();
		
		if (countdownAnimation != null)
		{
			countdownAnimation.gameObject.SetActive (false);
		}
	}

	public float defaultFieldOfView = 50;

	bool hasFoundCorrectSpawnPos = false;
	public Quaternion gameplayRotationOffset = Quaternion.identity;
	
	public bool escapePressed { get; private set; }

	/// <summary>
	/// Counts input presses; InputUp and Update reset it to 0 whenever no touch or left mouse
	/// button is down, so it cannot drift negative.
	/// </summary>
	int inputsDown = 0;
	int frames;
	/// <summary>
	/// Finger ids that began away from UI and are still down; Update adds and removes them.
	/// </summary>
	List<int> touchesInUse = new List<int>();

	public void InputDown()
	{
		inputsDown++;
	}
	public void InputUp()
	{
		inputsDown--;

		if (Input.touchCount == 0 && !Input.GetMouseButton(0))
		{	
			inputsDown = 0;
		}
	}

	public float cameraDistanceScale = 1;
	
	public bool IsInputHeld
	{
		get
		{
			// Nothing counts while an in-game menu is open or input is blocked. Replayed input is
			// checked first, using fixed frames since playback began as the index; live input is
			// ignored for the first three frames and while the debug panel is visible.
			if (inGameMenuState == InGameMenuState.None && !BlockInput)
			{
				if (startedInputPlaybackAtFixedFrame > 0 && !HasPlayerDied)
				{
					if (recordedInputFrames.GetElementOrDefault(fixedFrameCount - startedInputPlaybackAtFixedFrame))
					{
						return true;
					}
				}
				
				if (frames > 3)
				{
					if (SRDebugger.Settings.Instance.IsEnabled && SRDebug.Instance.IsDebugPanelVisible)
					{
						return false;
					}

					// Touch devices use the tracked fingers; other devices use the left mouse
					// button when it is not over UI.
					if (Input.touchSupported)
					{
						if (touchesInUse.Count > 0)
						{
							return true;
						}
					}
					else
					{
						if (Input.GetMouseButton(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
						{
							return true;
						}
					}

					// Allows pressing space to stretch as a debug thing
					if (!Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Space))
					{
						return true;
					}
				}
			}

			return false;
		}
	}

	public Vector3 gravity = Vector3.down;
    
	void Start ()
	{
		// The coroutine helper and character rarities are set up before the turntable that depends
		// on them, and the ad provider is registered before the ads are initialised.
		CoroutineUtil.InitInstance();
		
		GlobalReferences.Instance.RestoreCharactersRarities();
		
		characterTurnTable.Initialise();
		
		// Set up in-app-purchasing system
		Inventory.Instance.InitPurchasing();
		
		// Set up Leaderboards
		Leaderboards.Initialize();
		
		SteppyRewards.Initialise();
		
		wasLevelFullyBackLastFrame = true;
		checkEnterWorldSpawns = false;
		
		Application.targetFrameRate = 60;
		
		// Set up Ads
		SteppyAds.RegisterProvider(new AdProvider_Yodo1_UnityPlugin());
		SteppyAds.Initialise();

		// The holiday scenery and menu come from the SDK control's holiday object, which replaces
		// any inspector reference.
		holidayStuff = null;
		holidayStuff = yodo1Control.HolidayObj.transform;

		holidayMenu = null;
		holidayMenu = yodo1Control.HolidayObj.GetComponent<HolidayMenu>();

		//====================DeepLink================================
		yodo1KTPlaySDKManager.StartDeepLinkNotification(true, null);
	}

	public IEnumerator LoadCharacterAsync()
	{
		// Loads the character prefab from Resources without blocking and instantiates it once
		// loading completes.
		ResourceRequest rr = Resources.LoadAsync("CharacterResource");
		yield return rr;

		Instantiate(rr.asset);
	}

	/// <summary>
	/// The eight corners of a unit cube from -1 to 1, scaled by half extents to give box corners.
	/// </summary>
	static Vector3[] boxVerts = new []{
		new Vector3(-1,-1,-1),
		new Vector3(-1,-1,1),
		new Vector3(-1,1,-1),
		new Vector3(-1,1,1),
		new Vector3(1,-1,-1),
		new Vector3(1,-1,1),
		new Vector3(1,1,-1),
		new Vector3(1,1,1)
	};

	/// <summary>
	/// Shared result buffer; OverlapSphereNonAlloc fills at most 128 colliders and leaves out any
	/// beyond that.
	/// </summary>
	static Collider[] nonAllocColliderResults = new Collider[128];
	public static bool CouldSomethingBeInsideBox(Vector3 pos, Vector3 halfExtents, Quaternion rotation, int layerMask)
	{
		// Takes the world-aligned bounds of the rotated box, finds colliders within a sphere
		// around those bounds, and then keeps only those whose bounds overlap them; it can return
		// true for colliders that only touch the bounds and not the box itself.
		var bounds = new Bounds(pos, Vector3.zero);

		foreach (var v in boxVerts)
		{
			var pt = rotation * Vector3.Scale(v, halfExtents) + pos;

			bounds.max = Vector3.Max(bounds.max, pt);
			bounds.min = Vector3.Min(bounds.min, pt);
		}
		
		var boundsCenter = bounds.center;
		var boundRadius = Vector3.Distance(boundsCenter, bounds.max);

		var colliderCount = Physics.OverlapSphereNonAlloc(boundsCenter, boundRadius, nonAllocColliderResults, layerMask);

		for (int i = 0; i < colliderCount; ++i)
		{
			if (bounds.Intersects(nonAllocColliderResults[i].bounds))
			{
				return true;
			}
		}

		return false;
	}

	bool AddCuttoutHole(Vector3 position, float radius)
	{
		// Builds a box from the camera to the target, radius wide, and checks it against cuttable
		// objects and cars. If anything could block the view, it draws a circle mask over the
		// target's screen area and sets shouldRenderWithCutout.
		float intensity = 1;

		if (intensity <= 0 || radius <= 0)
		{
			return false;
		}
		
		var camPos = MainCamera.InstanceTransform.position;
		
		var camAspect = MainCamera.Instance.aspect;

		var targetPos = position;
		var camToTarget = camPos - targetPos;

		var couldBeIn = CouldSomethingBeInsideBox((camPos + targetPos) * 0.5f, 
		                                          new Vector3(radius, radius, camToTarget.magnitude * 0.5f),
		                                          Quaternion.LookRotation(camToTarget), 
		                                          Layers.Cuttable.Mask | Layers.Car.Mask | Layers.Car_Wheel.Mask);

		if (couldBeIn)
		{
			CutHoleIfInFrontOfCamera.lastIntersectionAtTime = Game.unscaledTime;
            
			var screenPos = MainCamera.Instance.WorldToScreenPoint(position);
			
			var screenPosOfR = MainCamera.Instance.WorldToScreenPoint(position + MainCamera.InstanceTransform.right * radius);
			var screenPosOfL = MainCamera.Instance.WorldToScreenPoint(position - MainCamera.InstanceTransform.right * radius);

			// The screen radius is the larger of the projected left and right offsets, so
			// perspective cannot make the circle too small.
			var screenRadius = Mathf.Max(Mathf.Abs(screenPosOfR.x - screenPos.x), Mathf.Abs(screenPosOfL.x - screenPos.x));
            
			var rect = Rect.MinMaxRect(screenPos.x - screenRadius, screenPos.y - screenRadius, screenPos.x + screenRadius, screenPos.y + screenRadius);
			
			intensity *= 1;

			// The tint is set only for this draw and then set back to white for later users of the
			// material.
			GlobalReferences.Instance.cuttoutCircleMaskMaterial.SetColor("_TintColor", new Color(intensity, intensity, intensity, 1.0f));
			Graphics.DrawTexture(rect, GlobalReferences.Instance.cuttoutCircleMask, GlobalReferences.Instance.cuttoutCircleMaskMaterial);
			GlobalReferences.Instance.cuttoutCircleMaskMaterial.SetColor("_TintColor", Color.white);

			shouldRenderWithCutout = true;
		}
		
		return couldBeIn;
	}
    
	[NonSerialized]
	public bool shouldRenderWithCutout = false;
    
	float headCutoutAlpha = 0;

	[NonSerialized]
	public RenderTexture cuttoutMaskTexture;
	[NonSerialized]
	public RenderTexture cuttoutMaskTextureB;

	void UpdateCuttout()
	{
		// The mask is a quarter of the camera's resolution in a single 8-bit channel; it is remade
		// whenever that size changes.
		int width = (int)(MainCamera.Instance.pixelWidth * 0.25f);
		int height = (int)(MainCamera.Instance.pixelHeight * 0.25f);

		// Cleared every call so the flag only reports a hole drawn this pass.
		shouldRenderWithCutout = false;
        
		if (cuttoutMaskTexture != null)
		{
			if (cuttoutMaskTexture.width != width || cuttoutMaskTexture.height != height)
			{
				cuttoutMaskTexture = null;
			}
		}
        
		if (cuttoutMaskTextureB != null)
		{
			if (cuttoutMaskTextureB.width != width || cuttoutMaskTextureB.height != height)
			{
				cuttoutMaskTextureB = null;
			}
		}
        
		if (cuttoutMaskTexture == null)
		{
			cuttoutMaskTexture = new RenderTexture(width, height, 0, RenderTextureFormat.R8);
            
			cuttoutMaskTexture.wrapMode = TextureWrapMode.Clamp;
			cuttoutMaskTexture.filterMode = FilterMode.Bilinear;
			cuttoutMaskTexture.anisoLevel = 0;
			cuttoutMaskTexture.Create();
		}

		GL.PushMatrix();
		GL.LoadIdentity();
        
		// A pixel matrix lets DrawTexture take the screen-pixel rectangle that WorldToScreenPoint
		// produces.
		GL.LoadPixelMatrix(0, MainCamera.Instance.pixelWidth, 0, MainCamera.Instance.pixelHeight);

		// The active target is saved before the mask is bound and restored after drawing.
		var prevActive = RenderTexture.active;
        
		Graphics.SetRenderTarget(cuttoutMaskTexture);
		GL.Clear(false, true, Color.black);

		var biped = BiPed.Instance;
		if (biped != null)
		{
			var min = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);
			var max = new Vector3(Mathf.NegativeInfinity, Mathf.NegativeInfinity, Mathf.NegativeInfinity);
            
			int count = 0;
			// Grows a box over every body mesh, each treated as a cube whose half-size is half its
			// largest dimension.
			foreach (var a in biped.allBodies)
			{
				var aBounds = a.sharedMesh.bounds;

				var center = a.transform.TransformPoint(aBounds.center);

				var radius = Utils.MaxAbsElement(aBounds.size) * 0.5f;
                
				count++;

				min = Vector3.Min(min, center - new Vector3(radius, radius, radius));
				max = Vector3.Max(max, center + new Vector3(radius, radius, radius));
			}

			if (count > 0)
			{
				// Passes the largest full extent as the radius, leaving a margin: bounds from
				// (0,0,0) to (1,2,1) give radius 2.
				AddCuttoutHole((min + max) * 0.5f, Utils.MaxAbsElement(max - min));
			}
		}

		Graphics.SetRenderTarget(prevActive);

		GlobalReferences.Instance.SetCuttoutTexture(cuttoutMaskTexture);
        
		GL.PopMatrix();
	}
	
	public RandomSoundCollection coinsGetSound;
	public RandomSoundCollection coinsReachedDestinationSound;

	public RandomSoundCollection deathStingers;

	public bool ShouldShowCountDownTimerThisGame
	{
		get
		{
			return World.Instance.scoreType == World.ScoreType.TIMED;
		}
	}
	
	public static bool CoinDoublerOwned
	{
		get
		{
			return Inventory.Instance.MoneybagsOwned.Bool;
		}
	}
	
	public void Resurect()
	{
		playerHasDiedThisRound = false;

		if (MainButtons.Instance.gameplayRecorder != null)
		{
			MainButtons.Instance.gameplayRecorder.ResetRecorder();

			// A revive drops the speed-up two levels, not below 0: level 3 becomes 1.
			currentSpeedupIndex = Mathf.Max(0, currentSpeedupIndex - 2);
		}
	}

	private int bootAnimationsPlayed = 0;
	
	void Update ()
	{
		// A button press queued by other code is carried out at the start of the next Update and
		// then cleared.
		if (activateButtonNextUpdate != null)
		{
			activateButtonNextUpdate.OnPressed();
			activateButtonNextUpdate = null;
		}

		if (Input.touchSupported)
		{
			// Fingers are added when they begin away from UI and removed once they are no longer
			// Began, Moved or Stationary, or have disappeared; a joystick button clears them all.
			foreach (var t in Input.touches)
			{
				if (t.phase == TouchPhase.Began)
				{
					if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(t.fingerId))
					{
						touchesInUse.AddUnique(t.fingerId);
					}
				}
			}

			for (int i = touchesInUse.Count - 1; i >= 0; --i)
			{
				bool isFound = false;

				foreach (var t in Input.touches)
				{
					if (t.fingerId == touchesInUse[i])
					{
						if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
						{
							isFound = true;
							break;
						}
					}
				}

				if (!isFound)
				{
					touchesInUse.RemoveAt(i);
				}
			}

			if (Input.GetKey(KeyCode.Joystick1Button14))
			{
				touchesInUse.Clear();
			}
		}

		if (Input.touchCount == 0 && !Input.GetMouseButton(0))
		{
			inputsDown = 0;
		}
		
		using (ProfilerBlock.Start("Inventory.Update"))
		{
			Inventory.Update();
		}

		// Stays false for the first 20 frames while the boot animation waits, and music is not
		// updated until then.
		bool showingBootUp = true;
			
		using (ProfilerBlock.Start("UpdateStartupCamera"))
		{
			// Setup camera position from startup camera animation transition

			if (bootupAnimation != null)
			{
				// The boot sequence waits 20 frames, plays "IconOut", then destroys the animation
				// once it stops or is hidden; after that the startup camera ends.
				if (bootAnimationsPlayed == 0)
				{
					if (Time.frameCount < 20)
					{
						showingBootUp = false;
					}
					else
					{
						bootupAnimation.Play("IconOut");
						bootAnimationsPlayed = 1;
					}
				}
				else if (!bootupAnimation.isPlaying || !bootupAnimation.gameObject.activeSelf)
				{
					bootupAnimation.gameObject.DestroyObject(true);
					bootupAnimation = null;
				}
			}
			if (bootupAnimation == null)
			{
				IsInStartupCamera = false;
			}
		}

		using (ProfilerBlock.Start("Game.UpdateMusic"))
		{
			if (showingBootUp)
			{
				music.UpdateMusic();
			}
		}
		
		// While debug time scaling is active the shared clock is pinned, and once pinned it is
		// advanced each frame by the debug-scaled delta from the previous step.
		if (!Utils.IsAbout (debugTimeScale, 1.0f, 0.001f))
		{
			UnbiasedTime.overrideTime = UnbiasedTime.Now;
		}
		
		if (UnbiasedTime.overrideTime.Ticks > 0)
		{
			UnbiasedTime.overrideTime += TimeSpan.FromSeconds(Game.unscaledDeltaTime);
		}
			
		if (Input.GetKeyDown ("\\"))
		{
			stopTime = !stopTime;
		}

		// Debug key: kills the player, reloads and starts recording input from the current start
		// distance.
		if (Input.GetKeyDown ("r"))
		{
			if (BiPed.Instance != null)
			{
				BiPed.Instance.FallOver(BiPed.DeathType.Stretch);
			}

			this.ReloadScene();
			recordedInputFrames.Clear();
			recordedFromDistanceReached = distanceReachedAtStartScene;

			startedInputRecordingAtFixedFrame = fixedFrameCount;

			cameraMover.setToFinalForNextNFrames = 2;
		}
		
		if (Input.GetKeyDown ("p"))
		{
			if (recordedFromDistanceReached >= 0)
			{
				// Reloads to the recorded distance when running or in a different chunk: recorded
				// 250 and current 310 with chunk length 100 compare 2 with 3 and reload.
				if(HasPlayerStartedStepping || recordedFromDistanceReached / LengthPerChunk != Inventory.Instance.DistanceReached.Value / LengthPerChunk)
				{
					if (BiPed.Instance != null)
					{
						BiPed.Instance.FallOver(BiPed.DeathType.Stretch);
					}

					Inventory.Instance.DistanceReached.Value = recordedFromDistanceReached;
					this.ReloadScene();
					hasChosenCamera = true;
					cameraMover.setToFinalForNextNFrames = 2;

				}
				
				// Playback starts from this fixed frame and checkpoints are reset so the replay
				// meets them fresh.
				startedInputPlaybackAtFixedFrame = fixedFrameCount;

				foreach (var check in GameObject.FindObjectsOfType<Checkpoint>())
				{
					check.ResetCheckpoint();
				}
			}
		}
		
		// The Halloween prompt is shown at most once per run, only beyond the first checkpoint and
		// while no mission display is on screen; pausing hides it and a fresh run re-arms it.
		if (HasPlayerStartedStepping && !hasShownHalloweenRunText && World.Instance.worldType == WorldType.Halloween && !IsPaused)
		{
			hasShownHalloweenRunText = true;
			
			if (World.Instance.DistanceReached > World.Instance.checkpointLength && !missionDisplay.IsOnScreen)
			{
				halloweenRunText.SetActive(true);
			}
		}
		else if (IsPaused) halloweenRunText.SetActive(false);
		else if (!HasPlayerStartedStepping) hasShownHalloweenRunText = false;
		
		if (Input.GetKeyDown ("l"))
		{
			Translations.Instance.CycleLanguage();
		}

		SceneRender.CaptureFlag = false;
		if (Input.GetKeyDown ("o"))
		{
			SceneRender.CaptureFlag = true;
		}

		// The delta uses Update times only, so FixedUpdate's different delta is replaced here each
		// frame.
		s_prevUpdateTime = s_currentUpdateTime;
		s_currentUpdateTime = Time.unscaledTime;
		
		var prevUnscaledDelta = unscaledDeltaTime;

		unscaledDeltaTime = (s_currentUpdateTime - s_prevUpdateTime) * debugTimeScale;

		// After a screen size or orientation change both movers jump straight to their targets.
		if (ScreenChangeReciever.Update())
		{
			cameraMover.InstantUpdate();
			logoMover.InstantUpdate();
		}

		using (ProfilerBlock.Start("Leaderboard.Update"))
		{
			Leaderboards.Update();
		}

		using (ProfilerBlock.Start("Achievements.CheckAchievements"))
		{
			Achievements.Instance.CheckAchievements();
		}

		using (ProfilerBlock.Start("deathStingers.PreloadNextClip"))
		{
			RandomSoundCollectionHelper.PreloadNextClip(deathStingers);
		}
		
		// Re-bases the debug clock so unscaledTime keeps counting smoothly from this frame.
		s_currentDebugUnscaledTime = unscaledTime;
		s_realStoredUnscaledTime = Time.unscaledTime;
			
		// Tutorial rounds restart by themselves once the death camera reaches its zoom-out time.
		if (!hasPassedTutorial && HasPlayerDied && timeSincePlayerLastDied > this.deathCamera.zoomOutAtTime)
		{
			ReloadScene();
		}

		using (ProfilerBlock.Start("CheckLeaderboardSignin"))
		{
			// The sign-in prompt is allowed once the tutorial is passed, startup has ended and
			// sign-in has not been tried, either two seconds after a death or before stepping
			// starts.
			if (hasPassedTutorial && !IsDoingStartupOrTransitionOut && !Inventory.Instance.HasTriedSignIn.Bool)
			{
				if ((HasPlayerDied && timeSincePlayerLastDied > 2.0f) || (!HasPlayerStartedStepping))
				{
					Leaderboards.PermitLoginView();
				}
			}
		}

		if (HasPlayerStartedStepping && BiPed.Instance != null && !BiPed.Instance.hasFallenOver)
		{ 
			youDied.SetActive(false);
		}

		using (ProfilerBlock.Start("UpdateMixer"))
		{
			GlobalReferences.Instance.UpdateMixerVolumes(mainButtons.shouldMuteSoundForAd, ShouldMuteMusic());
		}

		using (ProfilerBlock.Start("UpdatePhysicsCollision"))
		{
			Physics.gravity = gravity * 9.81f;
			float oldAnySelectionMenuInAmount = this.anySelectionMenuInAmount;
			// Each menu amount moves at 2 per second, so a full open or close takes half a second.
			characterSelectMenuAmount = Utils.MoveUnilateralTowards(characterSelectMenuAmount, IsInCharacterSelect, unscaledDeltaTime * 2.0f);
			worldSelectMenuAmount = Utils.MoveUnilateralTowards(worldSelectMenuAmount, IsInWorldSelect, unscaledDeltaTime * 2.0f);
			stickerEditorMenuAmount = Utils.MoveUnilateralTowards(stickerEditorMenuAmount, IsInStickerEditor, unscaledDeltaTime * 2.0f);
			badgeSelectMenuAmount = Utils.MoveUnilateralTowards(badgeSelectMenuAmount, IsInBadgeSelect, unscaledDeltaTime * 2.0f);
			holidayMenuAmount = Utils.MoveUnilateralTowards(holidayMenuAmount, IsInHolidayMenu, unscaledDeltaTime * 2.0f);
			launcherInAmount = Utils.MoveUnilateralTowards(launcherInAmount, IsInLauncherSelect, unscaledDeltaTime * 2.0f);
			float newAnySelectionMenuInAmount = this.anySelectionMenuInAmount;
			
			if (transitionBackTotal == 0)
			{
				transitionWithWorldAlreadyIn = false;
			}
			
			characterTurnTable.gravity = Vector3.zero;

			// While the menus are opening or closing the turntable is pushed sideways at 50 units
			// against that direction, plus a push from the world-select scroll speed.
			if (!Utils.IsAbout (oldAnySelectionMenuInAmount, newAnySelectionMenuInAmount, 0.001f))
			{
				characterTurnTable.gravity = -Vector3.right * Mathf.Sign(newAnySelectionMenuInAmount - oldAnySelectionMenuInAmount) * 50;
			}
			characterTurnTable.gravity += Vector3.right * worldSelectMenu.velocity * 1500;

			// The body's rigidbodies become kinematic only at the moment the menus start to show,
			// and dynamic again when they are fully gone.
			if ((oldAnySelectionMenuInAmount > 0) != (newAnySelectionMenuInAmount > 0))
			{
				foreach (var body in AllBodies.ForBiPed(BiPed.ActiveDeadInstance))
				{
					body.isKinematic = newAnySelectionMenuInAmount > 0;
				}
			}

			// The player collides with ground, cars and the chaser only while the level is fully
			// in; corpse collisions are always ignored, and the pre-game platform shows whenever
			// the level is not fully in.
			var playerCollidingWithObjects = this.levelBackAmount == 0;

			// Make player collide with landscape in gameplay
			if (playerCollidingWithObjects != playerWasCollidingWithOtherLayers || frames == 0)
			{
				var playerLayerIdx = (int)Layers.Player;
				for (int i = 0; i < 32; ++i)
				{
					if (i == (int)Layers.PlayerCorpse)
					{
						Physics.IgnoreLayerCollision(i, playerLayerIdx, true);
					}
					else if (i != playerLayerIdx)
					{
						Physics.IgnoreLayerCollision (i, playerLayerIdx, 
						                              !((i == Layers.Ground.Index || i == Layers.Car.Index || i == Layers.PlayerChaser.Index) && 
						                                playerCollidingWithObjects));
					}
				}

				playerWasCollidingWithOtherLayers = playerCollidingWithObjects;
				preGamePlatform.SetActive(!playerCollidingWithObjects);
			}

			// Move the platform to the launcher when you've died so you can dance
			if (preGamePlatform.activeSelf)
			{
				if (HasPlayerDied)
				{
					preGamePlatform.transform.SetLocalZPosition(mainMenuCameraLookat.z + 2);
				}
				else
				{
					preGamePlatform.transform.SetLocalZPosition(0);
				}
			}

			//Ragdolling in menu against platform and house and human mover and boosters
			{
				// While the launcher is less than half in, corpses collide with every layer
				// handled here; past half, they collide only with other corpses and the default
				// layer.
				var playerCollideWithPlatform = launcherInAmount < 0.5f;
				for (int i = 0; i < 32; ++i)
				{
					if (i != Layers.Player.Index && i != Layers.Car_Wheel.Index && i != Layers.PlayerOpponent.Index)
					{
						Physics.IgnoreLayerCollision(i, (int)Layers.PlayerCorpse, !playerCollideWithPlatform && (i != Layers.PlayerCorpse.Index && i != Layers.Default.Index));
					}
				}
			}

			// On the first frame player-to-player and chaser-to-player collisions are switched on
			// explicitly.
			if (frames == 0)
			{
				Physics.IgnoreLayerCollision((int)Layers.Player, (int)Layers.Player, false);
				Physics.IgnoreLayerCollision((int)Layers.PlayerChaser, (int)Layers.Player, false);
			}
		}

		bool levelFullyBack = this.levelBackAmount == 1;
		// Leaving the fully-flown-back state arms a one-time respawn of upsell and mission props.
		if (levelFullyBack != wasLevelFullyBackLastFrame)
		{
			if (!levelFullyBack)
			{
				checkEnterWorldSpawns = true;
			}
			
			wasLevelFullyBackLastFrame = levelFullyBack;
		}
		
		// The first settled gameplay frame of a round stamps the reset time and starts the
		// countdown in timed worlds.
		if (unscaledTimeOfReset == float.MaxValue && IsInGameplay)
		{
			if (ShouldShowCountDownTimerThisGame)
			{
				countdownAnimation.gameObject.SetActive(true);
			}
			
			unscaledTimeOfReset = Game.unscaledTime;
		}

		UpdateSpawnOffset();
				
		// Props are respawned only once every chunk has loaded and the player is alive, and the
		// per-game stats restart with them.
		if (checkEnterWorldSpawns && levelChunks.allChunksAreLoaded && !Game.Instance.HasPlayerDied)
		{
			OnesieUpsell.ShowOnesieUpsell();
			MissionStand.ResetScene(Vector3.zero, false);
			CostumeUpsell.ResetScene(Vector3.zero, false);
			
			checkEnterWorldSpawns = false;
			
			thisGame.Reset();
		}

		// Settings open toward 1 and then close onward toward 2, where the amount wraps to 0.
		if (IsInSettings)
		{
			settingsMenuAmount = Mathf.MoveTowards(settingsMenuAmount, 1, Game.unscaledDeltaTime * 2.0f);
		}
		else if (settingsMenuAmount != 0)
		{
			settingsMenuAmount = Mathf.MoveTowards(settingsMenuAmount, 2, Game.unscaledDeltaTime * 2.0f);

			if (settingsMenuAmount == 2)
				settingsMenuAmount = 0;
		}
		
		languageSettingsMenuAmount = Utils.MoveUnilateralTowards(languageSettingsMenuAmount, IsSelectingLanguage, unscaledDeltaTime * 2.0f);
		creditsSettingsMenuAmount = Utils.MoveUnilateralTowards(creditsSettingsMenuAmount, IsViewingCredits, unscaledDeltaTime * 2.0f);

		startupCameraTransitionOutAmount = Utils.MoveUnilateralTowards(startupCameraTransitionOutAmount, !IsInStartupCamera, unscaledDeltaTime * 2.0f, 1f);

		playerFadeAmount = Utils.MoveUnilateralTowards(playerFadeAmount, inGameMenuState != InGameMenuState.None, unscaledDeltaTime * 2.0f);

		using (ProfilerBlock.Start("UpdateCulling"))
		{
			// Update culling mask to hide background when going between different top level menus
			var alwaysCullLayers = Layers.SkySphere.Mask | Layers.Default.Mask;

			var cullIfLevelBack = Layers.UI_World3D.Mask | Layers.PlayerChaser.Mask | Layers.PlayerOpponent.Mask | Layers.PlayerBystander.Mask | Layers.World.Mask | Layers.Cuttable.Mask | Layers.Car_Wheel.Mask | Layers.Ground.Mask | Layers.Car.Mask;

			// Strips both layer groups and then adds back the level layers while the level is not
			// fully back, and the sky and default layers unless the background is suppressed.
			var cullMask = MainCamera.Instance.cullingMask & ~cullIfLevelBack & ~alwaysCullLayers;

			if (levelBackAmount < 0.999f && !DontDrawBackground)
			{
				cullMask |= cullIfLevelBack;
			}

			if (!DontDrawBackground)
			{
				cullMask |= alwaysCullLayers;
			}

			MainCamera.Instance.cullingMask = cullMask;
		}

		var settingsMenuOffset = Vector3.left;

		// Closing slides the settings scenery 20 units left along the ease curve; opening brings
		// it in from 10 units right, and TV keeps it fixed beside the truck offset.
		if (settingsMenuAmount > 1)
		{
			if (isTV)
			{
				settingsStuff.localPosition = Vector3.forward * mainMenuCameraZOffset + settingsTruckOffset;
			}
			else
			{
				settingsStuff.localPosition = settingsMenuOffset
					* 20.0f * Game.GetDistanceForTime(settingsMenuAmount - 1) + Vector3.forward * mainMenuCameraZOffset + settingsTruckOffset;
			}
		} else
		{
			settingsStuff.localPosition = settingsMenuOffset
				* -10 * Game.GetDistanceForTime(1 - settingsMenuAmount) + Vector3.forward * mainMenuCameraZOffset + settingsTruckOffset;
		}

		settingsStuff.gameObject.SetActive (settingsMenuAmount > 0);
		
		launcherMachine.gameObject.SetActive(launcherInAmount > 0);

		holidayStuff.gameObject.SetActive(holidayMenuAmount > 0);

		if (settingsMenuAmount > 0)
		{
			// The main settings canvas shrinks as either sub-page passes halfway; the sub-page
			// canvases grow over their second half and the credit names over the first half, each
			// disabled at zero scale.
			var combined = Mathf.Min(Mathf.InverseLerp(0.5f, 0, languageSettingsMenuAmount), Mathf.InverseLerp(0.5f, 0, creditsSettingsMenuAmount));

			settingsLanguageCanvas.transform.localScale = Vector3.one * GetDistanceForTimeHalfInverted(Mathf.InverseLerp(0.5f, 1.0f, languageSettingsMenuAmount));
			settingsMenuCanvas.transform.localScale = Vector3.one * GetDistanceForTimeHalfInverted(combined);
			settingsCreditsBack.transform.localScale = Vector3.one * GetDistanceForTimeHalfInverted(Mathf.InverseLerp(0.5f, 1.0f, creditsSettingsMenuAmount));
			settingsCreditsNames.transform.localScale = Vector3.one * GetDistanceForTimeHalfInverted(Mathf.InverseLerp(0, 0.5f, creditsSettingsMenuAmount));

			settingsLanguageCanvas.SetActive(settingsLanguageCanvas.transform.localScale.x > 0);
			settingsMenuCanvas.SetActive(settingsMenuCanvas.transform.localScale.x > 0);
			settingsCreditsBack.SetActive(settingsCreditsBack.transform.localScale.x > 0);
			settingsCreditsNames.SetActive(settingsCreditsNames.transform.localScale.x > 0);
			settingsCreditsStuff.SetActive(creditsSettingsMenuAmount > 0);
		}
		
		if (settingsMenuAmount > 0 && restorePurchasesButton != null)
		{
			restorePurchasesButton.interactable = Inventory.Instance.canInteractWithPurchaseUI;
		}
		
		frames++;
			
		slowdownFromLegStretch = Mathf.Min (1, slowdownFromLegStretch + Game.unscaledDeltaTime * 2);

		// Time scale is recomputed every frame from all the inputs in desiredTimeScale.
		Time.timeScale = this.desiredTimeScale;

		if (overridenMainMenuCameraZOffset > -10)
		{
			var desired = desiredMainMenuCameraZOffset - mainMenuCameraZOffset;
			if (Mathf.Abs(desired) > 0.0001f && IsInGameplay)
			{
				// Frame-rate independent easing: at 60 fps it closes 10% of the gap per frame, and
				// the camera moves by the same amount so the view stays fixed relative to the
				// offset.
				float amount = 1 - Mathf.Pow(0.9f, unscaledDeltaTime * 60);

				var change = desired * amount;
				mainMenuCameraZOffset = mainMenuCameraZOffset + change;
				MainCamera.InstancePos = MainCamera.InstancePos + Vector3.forward * change;
			}
		}
		
		using (ProfilerBlock.Start("UpdateTurntable"))
		{
			characterTurnTable.UpdateTurntable ();
		}

		using (ProfilerBlock.Start("UpdateMainButtons"))
		{
			mainButtons.UpdateUnscaled ();
		}

		using (ProfilerBlock.Start("UpdateWorldSelect"))
		{
			worldSelectMenu.UpdateMenu ();
		}

		launchModeGround.gameObject.SetActive(launcherInAmount > 0.5f);
		// The launch ground sits at road height while the level is in and rises by up to 0.0625
		// above the launcher as the level flies back.
		launchModeGround.position = (Vector3.up * (1 - levelBackAmount) * roadHeight + Vector3.up * 0.0625f) + launcherMachine.transform.position;
		
		float flybackAmount = this.levelBackAmount;
		
		// Lifted off the ground, but still showing launcher
		if (flybackAmount >= 1)
		{
			flybackAmount = 100;
		}
		
		Shader.SetGlobalVector ("_FlybackAmount", new Vector4 (-50.0f * flybackAmount, 0, 0, 0));

		float pixelWH = Game.aspectRatio;

		// Landscape screens stretch x by the aspect ratio and portrait screens stretch y by its
		// inverse; 16:9 gives x = 1.78.
		var screenRatio = Vector4.one;

		if (pixelWH > 1)
		{
			screenRatio.x *= pixelWH;
		}
		else
		{
			screenRatio.y *= 1 / pixelWH;
		}
		Shader.SetGlobalVector ("_ScreenRatio", screenRatio);

		using (ProfilerBlock.Start("UpdateFont"))
		{
			PCFFont.Instance.Update ();
		}

		using (ProfilerBlock.Start("UpdateCoins"))
		{
			UpdateCoins ();
		}

		using (ProfilerBlock.Start("UpdatePresents"))
		{
			UpdatePresents ();
		}

		using (ProfilerBlock.Start("UpdateCountDownTimer"))
		{
			// Move the count-down timer
			
			if (countdownAnimation != null && countdownAnimation.gameObject.activeSelf)
			{
				// The countdown clip is driven by hand: speed 0 and its time set to seconds since
				// reset, then sampled, with clip events fired for the interval just crossed. It
				// hides after 5 s, on death or pause, or at the clip's end.
				var countDownTimerState = countdownAnimation["CountDownTimer"];
				
				var oldTime = countDownTimerState.time;
				var newTime = unscaledTimeSinceReset;

				if (unscaledTimeSinceReset > 5.0f || HasPlayerDied || IsPaused || newTime >= countDownTimerState.length)
				{
					countdownAnimation.gameObject.SetActive(false);
				}
				else
				{
					countDownTimerState.enabled = true;
					countDownTimerState.weight = 1;
					
					countDownTimerState.speed = 0;
					countDownTimerState.time = unscaledTimeSinceReset;

					countdownAnimation.Sample();

					if (oldTime != newTime)
					{
						Utils.TriggerAnimationEvents(oldTime, newTime, countdownAnimation.gameObject, countDownTimerState);
					}
				}
			}
		}

		// Setup variables for input check for pausing
		escapePressed = false;
		
		// Escape is handled in priority order: close the debug panel, unpause, pause, quit from
		// world select, otherwise flag it for other code to read this frame.
		var pauseButtonKeyCode = KeyCode.Escape;

		if (!BlockInput && Input.GetKeyDown(pauseButtonKeyCode))
		{
			if (SRDebugger.Settings.Instance.IsEnabled && SRDebug.Instance.IsDebugPanelVisible)
			{
				SRDebug.Instance.HideDebugPanel();
			}
			else if (IsPaused)
			{
				IsPaused = false;
			}
			else if (CanPause)
			{
				IsPaused = true;
			}
			else if (CanQuit)
			{
				Quit();
			}
			else
			{
				escapePressed = true;
			}

		}

		// A death always clears pause, and the pause stamp is refreshed every paused frame so the
		// unpause ramp starts from the pause's end.
		if (HasPlayerDied)
		{
			IsPaused = false;
		}

		if (IsPaused)
		{
			lastPausedAtUnscaledTime = Game.unscaledTime;
		}
		
		SteppyAds.Update();
	}

	/// <summary>
	/// TV layouts move the settings truck 7 units out and 7 back; other devices use no offset.
	/// </summary>
	public Vector3 settingsTruckOffset
	{
		get
		{
			if(isTV)
			{
				return new Vector3(7, 0, -7);
			}
			return Vector3.zero;
		}
	}

	public int numGamesSinceStartup { get; private set; }
	public int numGamesSinceLoadedMode { get; private set; }

	/// <summary>
	/// 0 means inactive; real start frames are always above 0 because fixedFrameCount starts at 1
	/// and is incremented before use.
	/// </summary>
	private int startedInputRecordingAtFixedFrame = 0;
	private int startedInputPlaybackAtFixedFrame = 0;

	int fixedFrameCount = 1;
	/// <summary>
	/// -1 means nothing recorded, which keeps the playback key from doing anything.
	/// </summary>
	int recordedFromDistanceReached = -1;
	List<bool> recordedInputFrames = new List<bool>();

	void FixedUpdate()
	{
		// Recording skips the idle frames before input is first held, then stores one flag per
		// fixed step.
		fixedFrameCount++;
		
		if (startedInputRecordingAtFixedFrame > 0)
		{
			if (recordedInputFrames.Count > 0 || IsInputHeld)
			{
				recordedInputFrames.Add(IsInputHeld);
			}
		}

		s_prevFixedUpdateTime = s_currentFixedUpdateTime;
		s_currentFixedUpdateTime = Time.unscaledTime;

		if (Time.timeScale > 0 && debugTimeScale > 0)
		{
			// Real seconds per fixed step: a 0.02 s step at time scale 0.5 is 0.04 s; when time is
			// stopped it is 0.
			unscaledDeltaTime = Time.fixedDeltaTime / Time.timeScale * debugTimeScale;
		}
		else
		{
			unscaledDeltaTime = 0;
		}
	}

	void LateUpdate()
	{
		SceneRender.LateUpdate();
	}

	private static float s_currentDebugUnscaledTime;
	private static float s_realStoredUnscaledTime;

	private static float s_prevUpdateTime;
	private static float s_currentUpdateTime;

	private static float s_prevFixedUpdateTime;
	private static float s_currentFixedUpdateTime;

	public bool areCoinsFinished = true;

	void UpdateCoins()
	{
		Vector3 cameraPos = Vector3.zero;

		// Coins fly toward the counter reflected away from the camera, anchor + (anchor - camera):
		// with the camera at the origin and the anchor at z 5 the target is z 10.
		if (coinMesh_MainMenu != null)
		{
			cameraPos = this.coinMesh_MainMenu.transform.position;
			cameraPos = cameraPos + (cameraPos - MainCamera.InstancePos);
		}

		var globalReferences = GlobalReferences.Instance;
		
		var mat = globalReferences.CoinMaterial;

		float delta = Time.deltaTime;
		
		// Cleared as soon as any coin is still in a list, even one whose delay has not ended.
		areCoinsFinished = true;

		for (int j = 0; j < coinCollections.Count; j++)
		{
			var coinsCollection = coinCollections [j];

			var coins = coinsCollection.coins;
			var mesh = coinsCollection.coinMesh;
			
			if (mesh == null)
			{
				mesh = globalReferences.CoinMesh;
			}
			
			for (int i = 0; i < coins.Count; i++)
			{
				areCoinsFinished = false;
			
				var c = coins [i];

				float time = Time.time - c.collectedAtTime;

				var scale = Vector3.one;

				// Coins with a future collectedAtTime wait undrawn; the pickup sound plays on
				// their first visible frame.
				if (time > 0.0f)
				{
					if (!c.hasBeenCollected)
					{
						c.hasBeenCollected = true;
						
						RandomSoundCollectionHelper.PlayNextSound(coinsGetSound, AudioMixerType.UI);
					}

					var destPos = cameraPos;

					if (c.destination == Coin.Destination.CoinCounter_PostLaunch && coinMesh_PostLaunch != null)
					{
						destPos = this.coinMesh_PostLaunch.transform.position;
						destPos = destPos + (destPos - MainCamera.InstancePos);
					}
					
					var posToDest = destPos - c.position;

					var distance = posToDest.magnitude;

					float normalisedTime = 0;

					// Start slowing down coins so player can read how many were collected 0.6..1.0
					normalisedTime = Mathf.Lerp(normalisedTime, 1, Mathf.InverseLerp(0.6f, 1, time)); // only do this when we start to see the numbers on screen
					normalisedTime = Mathf.InverseLerp(1, 100, Mathf.Pow(100, normalisedTime));
	
					if (normalisedTime >= 1.0f)
					{
						// Swap-removes the finished coin and steps i back so the coin swapped in
						// is processed; order within the list is not kept.
						coins[i] = coins[coins.Count - 1];
						coins.RemoveAt(coins.Count - 1);
						i--;
						
						RandomSoundCollectionHelper.PlayNextSound(coinsReachedDestinationSound, AudioMixerType.UI);
						
						continue;
					}

					// Damping of 0.9 per 60 Hz frame scaled to the real frame time, so drag does
					// not depend on frame rate.
					c.velocity *= Mathf.Pow(0.9f, 60 * delta);
					
					// The pull toward the target uses 1 - (1 - n)^(delta*60), so it is frame-rate
					// independent and reaches the target as n reaches 1.
					var newPosition = Vector3.Lerp(c.position + c.velocity * 0.5f * delta * 60, destPos, Utils.LinearInverse(Mathf.Pow(Utils.LinearInverse(normalisedTime), delta * 60)));
					
					// Coins bounce off an invisible floor at 0.1 with 95% of their vertical speed
					// reversed.
					if (newPosition.y < 0.1f)
					{
						newPosition.y = 0.1f;
						c.velocity.y *= -0.95f;
					}
					
					var posOffset = newPosition - c.position;

					if (posOffset.magnitude > 0.001f)
					{
						c.angularVelocity += Vector3.Cross(c.rotation * Vector3.up, posOffset.normalized) * 5.5f;
					}
					
					c.spin += Mathf.Min(0.05f, Mathf.Max(posOffset.magnitude, delta));

					c.angularVelocity *= Mathf.Pow(0.8f, 60 * delta);

					c.position = newPosition;
					
					var drawPosition = newPosition;

					// Sparkles are spawned at 15 per second of flight, catching up if frames were
					// long.
					var sparkleCountToBe = Mathf.FloorToInt(time * 15);

					while (c.sparklesSpawned < sparkleCountToBe)
					{
						c.sparklesSpawned++;
					
						var sparkle = sparklePool.InstantiateNewPoolableAsset();
					
						sparkle.transform.position = drawPosition + Random.insideUnitSphere * 0.2f;
						sparkle.transform.localScale *= Utils.RandomScalar(0.75f);
						sparkle.gameObject.SetActive(true);
					}
					
					float angularSpeed = c.angularVelocity.magnitude;

					if (angularSpeed > 0.001f)
					{
						var normal = c.angularVelocity / angularSpeed;
						
						c.rotation = Quaternion.AngleAxis(delta * 60 * angularSpeed, normal) * c.rotation;
						
						c.rotation = Utils.Normalized(c.rotation);
					}

					// Full size until progress 0.5, then shrinks with a squared curve to nothing
					// at 0.95.
					scale *= Utils.Squared (Mathf.InverseLerp(0.95f, 0.5f, normalisedTime));

					var rotation = c.rotation;
					rotation *= Quaternion.AngleAxis(c.spin * 360, Vector3.right);
					
					Debug.DrawRay(c.position, rotation * Vector3.right);
					
					// Coins bound for the main-menu counter draw on the 3D UI layer; others on the
					// default layer.
					Graphics.DrawMesh(mesh, Matrix4x4.TRS(c.position, rotation, scale), mat, c.destination == Coin.Destination.CoinCounter_MainMenu ? Layers.UI_World3D.Index : Layers.Default.Index);

					coins[i] = c;
				}
			}
		}
	}

	public void AddCollectedCoin(Vector3 position, Quaternion rotation, Coin.Destination destination, int count = 1, float timeDelayBetweenEachCoin = 0.05f, bool upOnly = false, bool forwardsOnly = false, int coinValue = 1)
	{
		// Thin wrapper that moves the value argument to the front for AddCollectedCoins.
		AddCollectedCoins(coinValue, position, rotation, destination, count, timeDelayBetweenEachCoin, upOnly, forwardsOnly);
	}
	
	public void AddCollectedCoins(int valuePerCoin, Vector3 position, Quaternion rotation, Coin.Destination destination, int count = 1, float timeDelayBetweenEachCoin = 0.05f, bool upOnly = false, bool forwardsOnly = false)
	{
		// Credits the inventory and game stats straight away, then queues the coins for display in
		// the collection matching their value, creating it if needed. Each coin is delayed by its
		// index times the spacing and given a random initial velocity between 0.2 and 0.3125.
		CoinCollection target = null;

		for (int i = 0; i < coinCollections.Count; i++)
		{
			if (coinCollections [i].valuePerCoin == valuePerCoin)
			{
				target = coinCollections [i];
				break;
			}
		}

		if (target == null)
		{
			target = new CoinCollection ();
			target.valuePerCoin = valuePerCoin;
			coinCollections.Add (target);
		}
		
		Inventory.Instance.Coins.Value += count * valuePerCoin;
		Game.Instance.thisGame.coinsCollected += count * valuePerCoin;

		for (int i = 0; i < count; i++)
		{
			var direction = UnityEngine.Random.onUnitSphere;

			if (upOnly)
			{
				// These options force the up or forward component to at least 0.3 in magnitude and
				// positive before the direction is normalised.
				direction.y = Mathf.Max(Mathf.Abs(direction.y), 0.3f);
			}

			if (forwardsOnly)
			{
				direction.z = Mathf.Max(Mathf.Abs(direction.z), 0.3f);
			}

			direction = direction.normalized;

			direction *= 0.25f * Mathf.Pow(0.8f, UnityEngine.Random.Range(-1f, 1f));

			var coin = new Coin();

			coin.destination = destination;
			coin.position = position;
			coin.rotation = rotation;
			coin.collectedAtTime = Time.time + i * timeDelayBetweenEachCoin;

			coin.velocity = direction;
		
			target.coins.Add(coin);
		}
	}

	public void AddCollectedCoinsMixed(int totalValue, Vector3 position, Quaternion rotation, Coin.Destination destination, int count = 1, float timeDelayBetweenEachCoin = 0.05f, bool upOnly = false, bool forwardsOnly = false)
	{
		// Splits the total into at most count coins of equal value plus one remainder coin: 23
		// over 5 gives five coins of 4 and one of 3, while 3 over 5 gives three coins of 1.
		var valueCount = Mathf.Min(totalValue, count);
		
		var valuePerCoin = totalValue / valueCount;
		var remainderValue = totalValue - (valuePerCoin * valueCount);
		
		AddCollectedCoins (valuePerCoin, position, rotation, destination, valueCount, timeDelayBetweenEachCoin, upOnly, forwardsOnly);

		if (remainderValue > 0)
		{
			AddCollectedCoins (remainderValue, position, rotation, destination, 1, timeDelayBetweenEachCoin, upOnly, forwardsOnly);
		}
	}

	public void UpdatePresents()
	{
		// Find the most recently spawned holiday presents (first n with time > xs) and set them to go to the player
		int j = 0;

		while (j < presentCollection.Count)
		{
			var p = presentCollection[j];
			
			if (p.time > p.timeToFly)
				break;

			// Presents flying to the player track the pelvis as it moves; outgoing presents keep
			// their start at the pelvis until their delay ends.
			if (p.gotoPlayer)
			{
				p.destination = BiPed.Instance.pelvisCenter;
			}
			else if (p.time < 0)
			{
				p.origin = BiPed.Instance.pelvisCenter + new Vector3(0.3f, 0.3f, 0.1f);
			}
			
			p.time += Time.unscaledDeltaTime;
			
			if (p.time >= 0)
			{
				var time = p.time / p.timeToFly;
				
				// Presents flying to the player swell and shrink along a sine; outgoing ones grow
				// to half size by halfway.
				var scale = p.gotoPlayer ? Mathf.Sin(time * 3.14f) * 0.4f + 0.1f : Mathf.Min(time, 0.5f);

				var pos = p.PosAtTime(time);
				
				var mat = Matrix4x4.TRS(pos, Quaternion.identity, new Vector3(scale, scale, scale));

				SceneRender.DrawMesh(GlobalReferences.Instance.PresentMesh, mat, GlobalReferences.Instance.flybackCharacterMaterial, (int)Layers.Default, null, 0);
			}

			if (p.time > p.timeToFly)
			{
				// Moves the finished present to the end, where AddHolidayPresents can reuse it.
				presentCollection.Remove (p);
				presentCollection.Insert (presentCollection.Count, p);

				// Only presents delivered away from the player award a step, a mission score
				// action and a sound.
				if (!p.gotoPlayer)
				{
					Score.Instance.AddStep(1);
                    
					Mission.Instance.OnAction(MissionInfo.ActionType.Score, 1);
					RandomSoundCollectionHelper.PlayNextSound(GlobalReferences.Instance.presentDepositSounds, AudioMixerType.Foley);

				}
			}
			else
			{
				j++;				
			}
		}
	}


	private const float presentTimeToFly = 0.75f;
	private const float presentExtraTime = 0.5f;
	
	public Vector3 AddHolidayPresents(int count, Vector3 pos, bool gotoPlayer, float timeToFly, float timeForSpawn)
	{
		// Reuses the last present when it has finished, otherwise makes a new one, and inserts
		// each at the front with a staggered negative start time. Four presents over 1 s start at
		// 0, -0.25, -0.5 and -0.75.
		bool firstPosPending = true;
		Vector3 firstPos = Vector3.zero;
		
		var delayBetweenEachSpawn = timeForSpawn / count;
		
		for (int i = 0; i < count; i++)
		{
			Present result = null;
			
			if (this.presentCollection.Count > 0 && this.presentCollection[this.presentCollection.Count - 1].time > presentTimeToFly)
			{
				result = this.presentCollection[presentCollection.Count - 1];
				this.presentCollection.Remove(result);
			}
			else
			{
				result = new Present();
			}

			result.gotoPlayer = gotoPlayer;
			result.timeToFly = timeToFly;

			if (gotoPlayer)
			{
				result.origin = UnityEngine.Random.onUnitSphere * 0.2f;
				result.origin.y = 0;
				// The final origin is the given position; the random value assigned above is
				// replaced.
				result.origin = pos;
				result.destination = BiPed.Instance.pelvisCenter;
				result.offset = UnityEngine.Random.onUnitSphere;
				result.offset.y = 0;
				result.offset.x = Mathf.Abs(result.offset.x);
				result.offset = result.offset.normalized * 0.5f;
			}
			else
			{
				result.origin = BiPed.Instance.pelvisCenter + new Vector3(0.3f, 0.3f, 0.1f);
				result.destination = pos;
				result.offset = new Vector3(0, 0.5f + UnityEngine.Random.value * 0.5f, UnityEngine.Random.insideUnitCircle.y * 0.3f);
			}
			
			result.time = -(delayBetweenEachSpawn * i);

			this.presentCollection.Insert(0, result);

			if (firstPosPending)
			{
				// Returns where the first present will be halfway through its path, at t = 1 -
				// 0.5.
				firstPos = result.PosAtTime(1.0f - presentExtraTime);
				firstPosPending = false;
			}
		}

		return firstPos;
	}

	[NonSerialized]
	public int currentSpeedupIndex = 0;
	
	
	public void DoSpeedup()
	{
		var newSpeed = currentSpeedupIndex + 1;
		// Speed-up stops at the last entry in the world's speed list.
		newSpeed = Mathf.Min(newSpeed, World.Instance.incrementalSpeeds.Length - 1);

		currentSpeedupIndex = newSpeed;

		if (World.Instance.worldType != WorldType.Holiday)
		{
			World.Instance.PlaySpeedupSound(currentSpeedupIndex, speedupSoundVolume);
			speedUpTextAnimator.gameObject.SetActive(true);
		}
	}
	
	public float speedupSoundVolume = 0.25f;

	public Animator speedUpTextAnimator;

	public GameObject halloweenRunText;
	private bool hasShownHalloweenRunText = false;

	public bool hasPassedTutorial 
	{ 
		get
		{
			// Only the City world has a tutorial; it counts as passed once the saved distance
			// reaches one chunk.
			if (currentWorldType != WorldType.City)
			{
				return true;
			}

			return Inventory.Instance.DistanceReached >= Game.LengthPerChunk;
		}
	}

	public void DesiredCameraPositioning(LagToTransform lagger, out Vector3 position, out Quaternion rotation, out float fieldOfView, out bool instantThisFrame)
	{
		// Gives the camera mover its target each frame: the gameplay camera by default, replaced
		// by the active menu's camera, the death camera or the run camera. The startup and pause
		// cameras return early, skipping the focus shift and any override; otherwise a valid
		// MainCamera override wins last.
		var biped = BiPed.Instance;

		var characterPos = characterSpawnOffset;

		if (biped != null)
		{
			characterPos = biped.averageFootPos;
		}

		// The camera never follows the feet to a point behind the spawn.
		characterPos.z = Mathf.Max(characterPos.z, characterSpawnOffsetInChunk + startCharacterOffset.z);

		position = GetCurrentGameplayCameraPosition(characterPos);
		var lookat = GetCurrentGameplayCameraLookat(characterPos);

		var rotationOffset = Quaternion.identity;

		// Once the death zoom-out time has passed, the pre-game view becomes the default target.
		if (biped != null && HasPlayerDied && !BiPed.Instance.isReversingDeath && biped.unscaledTimeSinceDeath > deathCamera.zoomOutAtTime)
		{
			lookat = preGameCameraLookat;
			position = preGameCameraPosition;
		}

		fieldOfView = defaultFieldOfView;
		instantThisFrame = false;

		lagger.m_drag = cameraDrag;
		lagger.m_acceleration = cameraAcceleration;

		float focusAmount = 0;
		var focusPoint = Vector3.one * -10000;

		if (IsInStartupCamera)
		{
			instantThisFrame = true;
			position = startupCameraPosition;
			rotation = startupCameraRotation;
			return;
		}

		if (IsPaused)
		{
			var pauseState = pauseMenuCameraState;
			position = pauseState.pos;
			rotation = pauseState.rot;
			fieldOfView = pauseState.fov;
			return;
		}

		if (IsInLauncherSelect)
		{
			position = launcherMachine.currentCameraPosition;
			lookat = launcherMachine.currentCameraLookat;
			lagger.m_drag = launcherMachine.currentCameraDrag;
			lagger.m_acceleration = launcherMachine.currentCameraAcceleration;
		}
		else if (IsInSettings)
		{
			rotationOffset = settingsCameraRotationOffset;
			position = settingsCameraPositionOffset * cameraDistanceScale + Vector3.forward * mainMenuCameraZOffset;
			lookat = settingsStuff.GetChild(0).localPosition + Vector3.forward * mainMenuCameraZOffset;

			if (IsViewingCredits)
			{
				position = creditsCameraPositionOffset * cameraDistanceScale + Vector3.forward * mainMenuCameraZOffset;
				lookat += creditsCameraLookatOffset;
			}

			position = position + settingsTruckOffset;
			lookat += settingsTruckOffset;
		}
		else if (IsInCharacterSelect)
		{
			position = characterTurnTable.desiredCameraPosition;
			lookat = characterTurnTable.desiredCameraLookat;
		}
		else if (IsInStickerEditor)
		{
			position = stickerEditorMenu.desiredCameraPosition;
			lookat = stickerEditorMenu.desiredCameraLookat;
		}
		else if (IsInBadgeSelect)
		{
			position = badgeSelectMenu.desiredCameraPosition;
			lookat = badgeSelectMenu.desiredCameraLookat;
		}
		else if (IsInHolidayMenu)
		{
			if (aspectRatio < 0.6f)
			{
				position = holidayMenu.desiredPortraitCameraPosition;
				lookat = holidayMenu.desiredPortraitCameraLookat;
			}
			else
			{
				position = holidayMenu.desiredCameraPosition;
				lookat = holidayMenu.desiredCameraLookat;
			}
		}
		else if (IsInWorldSelect)
		{
			position = worldSelectMenu.desiredCameraPosition;
			lookat = worldSelectMenu.desiredCameraLookat;
		}
		else if (HasPlayerDied && (biped == null || !biped.isReversingDeath))
		{
			if (!hasZoomedInOnFootYet)
			{
				hasZoomedInOnFootYet = true;
			}

			if (biped != null && biped.unscaledTimeSinceDeath < deathCamera.zoomOutAtTime)
			{
				rotationOffset = gameplayRotationOffset;

				if (biped.deathType == BiPed.DeathType.Crack || biped.deathType == BiPed.DeathType.Stretch || biped.deathType == BiPed.DeathType.Ice)
				{
					fieldOfView = deathCamera.fieldOfView;
					focusPoint = biped.footThatCausedDeath.transform.position;
					focusPoint.y = 1;
					lagger.m_drag = deathCamera.dragWhenZoomedIn;
					lagger.m_acceleration = deathCamera.accelerationWhenZoomedOut;
				}
				else if (biped.deathType == BiPed.DeathType.HitByCar)
				{
					focusPoint = biped.wasHitByCarAtPoint;
					lagger.m_drag = deathCamera.dragWhenZoomedIn;
					lagger.m_acceleration = deathCamera.accelerationWhenZoomedOut;
				}

				// Shake fades linearly to nothing at shakeDoneAtTime, and stretch deaths never
				// shake.
				if (focusPoint.x > -10000 && biped.deathType != BiPed.DeathType.Stretch)
				{
					focusPoint += Vector3.Scale(Random.onUnitSphere, deathCamera.shakeSize) * Mathf.InverseLerp(deathCamera.shakeDoneAtTime, 0, biped.unscaledTimeSinceDeath);
				}

				focusAmount = 0.5f;
			}
			else
			{
				lagger.m_drag = deathCamera.dragWhenZoomingOut;
				lagger.m_acceleration = deathCamera.accelerationWhenZoomingOut;
				lookat = mainMenuCameraLookat;
				position = mainMenuCameraPosition;
			}
		}
		else if (biped != null)
		{
			// Camera response scales from 0.5 to 0.9 with the speed level; with four speeds, level
			// 2 gives about 0.77, and 0.1 is used before stepping starts.
			float speedAmount = Mathf.Lerp(0.5f, 0.9f, (float)currentSpeedupIndex / (float)(World.Instance.incrementalSpeeds.Length - 1));

			if (!HasPlayerStartedStepping)
			{
				speedAmount = 0.1f;
			}

			rotationOffset = gameplayRotationOffset;

			var head = biped.head;

			if (head != null)
			{
				// The camera slightly follows the head's tilt and leans the lookat toward the
				// head's offset from its start, at most 0.5 units before scaling.
				rotationOffset *= Quaternion.Slerp(Quaternion.identity, Utils.RotationBetween(head.initialRotation, head.transform.rotation), speedAmount * 0.02f);
				lookat += Utils.ClampMagnitude(head.transform.position - (head.initialPosition + biped.averageFootPos), 0.5f) * speedAmount * 0.5f;
			}

			float endangeredAmount = 0;

			if (biped != null && biped.hasStretchedToFar(true))
			{
				endangeredAmount = 0.5f;
			}

			// When a foot is stretched too far the camera eases toward that foot and part way to
			// the death field of view.
			if (endangeredAmount > 0)
			{
				rotationOffset = Quaternion.Slerp(rotationOffset, Quaternion.identity, endangeredAmount * 0.75f);
				lookat = Vector3.Lerp(lookat, biped.endangeredFoot.center, endangeredAmount * 0.75f);
				fieldOfView = Mathf.Lerp(fieldOfView, deathCamera.fieldOfView, endangeredAmount * 0.5f);
			}

			// Faster runs loosen drag and cut acceleration, so the camera follows more softly at
			// speed.
			lagger.m_drag = Mathf.Pow(lagger.m_drag, 1 - speedAmount * 0.66f);
			lagger.m_acceleration *= Mathf.Pow(0.65f, speedAmount);
		}

		rotation = Quaternion.LookRotation(lookat - position, Vector3.up) * rotationOffset;

		// Moves the camera by focusAmount of the gap between the focus point and where the view
		// ray meets the x plane through it, bringing the cause of death toward the centre.
		if (focusPoint.x > -10000 && focusAmount > 0)
		{
			var focusPlane = new Plane(Vector3.left, focusPoint);
			var viewRay = new Ray(position, rotation * Vector3.forward);

			float enter;
			if (focusPlane.Raycast(viewRay, out enter))
			{
				position = position + (focusPoint - viewRay.GetPoint(enter)) * focusAmount;
			}
		}

		var overrideState = MainCamera.overrideCameraState;

		// An override with drag 0 snaps the camera that frame, and a positive drag or acceleration
		// replaces the mover's own.
		if (overrideState.IsValid && overrideState.drag >= 0)
		{
			position = overrideState.pos;
			rotation = overrideState.rot;
			fieldOfView = overrideState.fov;

			if (overrideState.drag > 0)
			{
				lagger.m_drag = overrideState.drag;
			}
			else
			{
				instantThisFrame = true;
			}

			if (overrideState.acceleration > 0)
			{
				lagger.m_acceleration = overrideState.acceleration;
			}
		}
		else if ((position - lagger.currPosition).magnitude > 100)
		{
			instantThisFrame = true;
		}
	}

	void CameraTransformUpdated()
	{
		// Sky sphere follows the camera across the ground but keeps its height tied to the road
		// and the lighting offset.
		UpdatePositionInFrontOfCameraComponents();

		var skyPosition = MainCamera.InstanceTransform.position;
		skyPosition.y = (1 - levelBackAmount) * roadHeight + 0.0625f + LightingSettings.Instance.m_currentState.roadHeightOffset;

		skySphere.position = skyPosition;
	}

	public void DesiredLogoPositioning(LagToTransform lagger, out Vector3 position, out Quaternion rotation, out float fieldOfView, out bool instantThisFrame)
	{
		// The logo follows the camera mover's drag and acceleration and snaps while the startup
		// camera is on. Outside startup it sits in front of the checkpoint camera and is hidden by
		// raising it 10 units whenever it should not show after the tutorial.
		rotation = Quaternion.Euler(0, 90, 0);
		instantThisFrame = IsInStartupCamera;

		lagger.m_acceleration = cameraMover.m_acceleration;
		lagger.m_drag = cameraMover.m_drag;

		if (IsInStartupCamera)
		{
			position = PositionInFrontOfCamera.GetPositionInFrontOfCamera(PositionInFrontOfCamera.GetCameraStateForType(PositionInFrontOfCamera.CameraType.StartupCamera), new Vector3(-1, 0, 0), true, false, false);
		}
		else
		{
			position = PositionInFrontOfCamera.GetPositionInFrontOfCamera(PositionInFrontOfCamera.GetCameraStateForType(PositionInFrontOfCamera.CameraType.CheckpointStart), new Vector3(-1, 0.55f, 0), true, false, true);

			float hiddenHeight = 10;

			bool showLogo = !HasPlayerStartedStepping && numGamesSinceLoadedMode == 0 && inGameMenuState == InGameMenuState.None;

			// The first game in a mode, with the level fully back, holds the logo on its target
			// for at least two frames.
			if (numGamesSinceLoadedMode == 0 && levelBackAmount > 0.99f)
			{
				lagger.setToFinalForNextNFrames = Mathf.Max(lagger.setToFinalForNextNFrames, 2);
			}

			if (hasPassedTutorial)
			{
				if (!showLogo)
				{
					position.y += hiddenHeight;
					lagger.m_drag = 0.8f;
					lagger.m_acceleration = 1;
				}
				else if ((Utils.IsAbout(lagger.transform.localScale.x, 0, 0.001f) && !Utils.IsAbout(lagger.transform.position.z, position.z, 0.001f)) ||
				         (menuState != MenuState.Gameplay && !IsPaused && !IsDoingStartupOrTransitionOut))
				{
					instantThisFrame = true;
					position.y += hiddenHeight;
				}
			}
		}

		fieldOfView = 0;
	}

	void LogoTransformUpdated()
	{
		// Resets the scale, then fades it out as the logo rises: full size up to 5 units above its
		// shown height and zero at 9.
		logoMover.transform.localScale = startupLogoScale;

		if (!IsDoingStartupOrTransitionOut)
		{
			var logoPosition = PositionInFrontOfCamera.GetPositionInFrontOfCamera(PositionInFrontOfCamera.GetCameraStateForType(PositionInFrontOfCamera.CameraType.CheckpointStart), new Vector3(-1, 0.55f, 0), true, false, true);

			logoMover.transform.localScale *= Mathf.InverseLerp(logoPosition.y + 9, logoPosition.y + 5, logoMover.transform.position.y);
		}
	}

	void UpdatePositionInFrontOfCameraComponents()
	{
		using (ProfilerBlock.Start("UpdatePositionInFrontOfCameraComponents"))
		{
			for (int i = 0; i < positionInFrontOfCameras.Count; i++)
			{
				positionInFrontOfCameras[i].UpdateTransform();
			}
		}
	}

	public int LastPausedApplicationOnFrame { get; set; }

	void OnApplicationPause(bool pause)
	{
		// Records the frame of each application pause or resume so other code can tell when one
		// just happened.
		this.LastPausedApplicationOnFrame = Time.frameCount;
	}
}
