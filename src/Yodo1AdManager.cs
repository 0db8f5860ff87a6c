/*
 * Runs the rewarded-video flow for four placements: an ad button on the launcher screen, a retry
 * button on the result screen, a double-coins button on the free-gift screen and one on the
 * mission stand. Each button is built once from a Resources prefab and wired to showVideo, which
 * stores the placement in the static AdPosition before starting the incentivised ad.
 * isYodo1AdLogic later reads and clears AdPosition to grant the matching reward. Shared state
 * includes the launcher-ad cooldown that gates both the launcher and menu buttons, and the retry
 * flag that refreshGachaAdButtonRetry consumes. Each feature is gated by a flag in
 * yodo1Control.yodo1VideoData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Yodo1AdManager : MonoBehaviour
{
    public const string ADPOSITION_GACHA = "ADPOSITION_GACHA";
    public const string ADPOSITION_GACHA_RETRY = "ADPOSITION_GACHA_RETRY";
    public const string ADPOSITION_FREEGIFT = "ADPOSITION_FREEGIFT";
    public const string ADPOSITION_MISSION = "ADPOSITION_MISSION";
    /// <summary>
    /// Placement of the ad in progress; empty means no reward is pending, and isYodo1AdLogic resets
    /// it to empty after any call that gets past its empty check.
    /// </summary>
    public static string AdPosition = string.Empty;

    public static Yodo1AdManager instance {
        get {
            return Game.Instance.yodo1AdManager;
        }
    }

    //Event Adsize_
    #region Event Adsize_
    public bool isYodo1PurchaseLaunch = false;
    /// <summary>
    /// Transform paths under Game.Instance.rootTransform; if the scene hierarchy is renamed, Find
    /// returns null and the parenting or GetComponent calls that use them fail.
    /// </summary>
    private string buttonPath = "LauncherMachine/LauncherBackCanvas/CanvasSafeArea/BottomButtons";
    private string buttonRetryPath = "LauncherMachine/LauncherDoneCanvas/SafeAreaSizer/CapsuleRewardInfo";
    private string LeaderboardsPath = "WorldSelectMenu/WorldSelectCanvas/CanvasSafeArea/BottomOffset/Buttons/Leaderboards";
    private GameObject adButtonObj;
    private GameObject adButtonRetryObj;
    private GameObject adButtonMenuObj;
    /// <summary>
    /// Set when a retry-placement reward is granted, and cleared by refreshGachaAdButtonRetry the
    /// next time it hides the retry button.
    /// </summary>
    private bool isClickRetryButton = false;

    /// <summary>
    /// Cooldown for the launcher ad button; isShowGachaAdButton treats a negative TimeUntil as
    /// "available".
    /// </summary>
    private SavedDate showGachaAdButtonTime = new SavedDate();
    /// <summary>
    /// Cooldown length in hours applied after a launcher-ad reward; with 6, the button stays
    /// disabled for six hours.
    /// </summary>
    public int gachaAdButtonTime = 6;
    private FontRenderer gachaAdButtonTimeFR;
    #endregion

    //Event FreeGiftDouble
    #region Event FreeGiftDouble
    private GameObject freeGiftDoubleButtonObj;
    private FontRenderer coinsEarnedText;
    public int currentFreeGiftCoin = 0;

    /// <summary>
    /// Raw gift intervals; Start converts the first two as minutes and the last two as hours,
    /// giving 2 min, 20 min, 1 h and 3 h.
    /// </summary>
    public int[] giftTime = new int[]{
        2, 20, 1, 3
    };
    /// <summary>
    /// Built in Start only when still null, so a value assigned before Start (for example, from the
    /// Inspector) is kept.
    /// </summary>
    public TimeSpan[] giftTimes;

    public bool isShowFreeGiftAdButton = false;
    #endregion

    //Event MissionDouble
    #region Event MissionDouble
    private GameObject missionAdButton;
    private bool isDoubleCoin = false;
    #endregion

    /// <summary>
    /// Converts the gift intervals first, then tries to create the launcher, retry and menu
    /// buttons; each creation call returns early when its feature flag is off.
    /// </summary>
    private void Start()
    {
        if (this.giftTimes == null)
        {
            this.giftTimes = new TimeSpan[]
            {
                TimeSpan.FromMinutes(giftTime[0]),TimeSpan.FromMinutes(giftTime[1]),TimeSpan.FromHours(giftTime[2]),TimeSpan.FromHours(giftTime[3])
            };
        }
        showGachaAdButton();
        showGachaAdButtonRetry();
        showGachaAdButtonMenu();
    }

    #region Event Adsize_
    /// <summary>
    /// Runs only while the countdown label is visible, which refreshGachaAdButton turns on during
    /// cooldown. Once the cooldown expires, the label hides itself and stops updating.
    /// </summary>
    private void LateUpdate()
    {
        if (gachaAdButtonTimeFR != null && gachaAdButtonTimeFR.gameObject.activeSelf)
        {
            if (!isShowGachaAdButton())
            {
                // TimeUntil is still positive here, so the label shows the remaining time
                // formatted by FormattedTimeString.
                gachaAdButtonTimeFR.SetActualText(FormattedTimeString(showGachaAdButtonTime.TimeUntil));
            }
            else
            {
                gachaAdButtonTimeFR.gameObject.SetActive(false);
            }
        }
        
    }

    /// <summary>
    /// Records the placement before showing the ad so that isYodo1AdLogic can pick the reward. Only
    /// the click analytics depend on the placement; an unknown position still shows the ad but logs
    /// nothing.
    /// </summary>
    public void showVideo(string position)
    {
        AdPosition = position;
        // Tells the main buttons to mute sound for the ad.
        Game.Instance.mainButtons.shouldMuteSoundForAd = true;
        SteppyAds.ShowIncentivised();

        if (position.Equals(ADPOSITION_GACHA))
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoFreeGacha, new Dictionary<string, object>()
            {
                { "CLICK", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGacha", "CLICK" }
            });
        }
        else if (position.Equals(ADPOSITION_GACHA_RETRY))
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRestart, new Dictionary<string, object>()
            {
                { "CLICK", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGachaRestart", "CLICK" }
            });
        }
        else if (position.Equals(ADPOSITION_FREEGIFT))
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoGiftDoubleCoin, new Dictionary<string, object>()
            {
                { "CLICK", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGiftDoubleCoin", "CLICK" }
            });
        }
        else if (position.Equals(ADPOSITION_MISSION))
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoMissionDoubleCoin, new Dictionary<string, object>()
            {
                { "CLICK", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoMissionDoubleCoin", "CLICK" }
            });
        }
    }

    /// <summary>
    /// Grants the reward for the stored placement and returns whether one was granted. It returns
    /// false when AdPosition is empty or holds no known placement; in both cases no inventory
    /// counters change.
    /// </summary>
    public bool isYodo1AdLogic()
    {
        if (Utils.IsNullOrEmpty(AdPosition))
        {
            return false;
        }
        bool isAdShow = false;
        Debug.Log("showvideo success :" + AdPosition);
        if (AdPosition.Equals(ADPOSITION_GACHA))
        {
            Game.Instance.launcherMachine.Yodo1PurchaseLaunch();
            // Starts the launcher-button cooldown, which also blocks the ad branch of the menu and
            // end-game checks.
            showGachaAdButtonTime.TimeUntil = TimeSpan.FromHours(gachaAdButtonTime);
            isAdShow = true;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoFreeGacha, new Dictionary<string, object>()
            {
                { "SUCCESS", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGacha", "SUCCESS" }
            });
        }
        else if (AdPosition.Equals(ADPOSITION_GACHA_RETRY))
        {
            Game.Instance.launcherMachine.Yodo1PurchaseLaunch();
            // Marks the retry as used so the next refreshGachaAdButtonRetry can hide the button
            // once a launch is flagged.
            isClickRetryButton = true;
            isAdShow = true;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRestart, new Dictionary<string, object>()
            {
                { "SUCCESS", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGachaRestart", "SUCCESS" }
            });
        }
        else if (AdPosition.Equals(ADPOSITION_FREEGIFT))
        {
            // Doubles the gift amount and then awards it through backFreeGift.
            freeGiftDouble();
            isAdShow = true;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoGiftDoubleCoin, new Dictionary<string, object>()
            {
                { "SUCCESS", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGiftDoubleCoin", "SUCCESS" }
            });
        }
        else if (AdPosition.Equals(ADPOSITION_MISSION))
        {
            // The property setter doubles the mission reward shown on the active stand and hides
            // the mission ad button.
            isMissionDoubleCoin = true;
            isAdShow = true;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoMissionDoubleCoin, new Dictionary<string, object>()
            {
                { "SUCCESS", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoMissionDoubleCoin", "SUCCESS" }
            });
        }
        // Cleared before the counters are updated, so a repeated call for the same ad returns
        // false instead of granting twice.
        AdPosition = string.Empty;
        if (isAdShow)
        {
            // Only a granted reward updates the watch count, the last-watch time, and the
            // seen-since-available counter.
            Inventory.Instance.AdsWatched.Value++;
            Inventory.Instance.TimeOfLastAdWatch.SetToNow();
            Inventory.Instance.WatchAdSeenCountSinceAvailable.Value = 0;
        }
        return isAdShow;
    }

    public void Yodo1PurchaseLaunch() {
        Game.Instance.launcherMachine.Yodo1PurchaseLaunch();
    }

    /// <summary>
    /// True only when the cooldown has passed, meaning TimeUntil is negative; a remaining time of
    /// exactly zero still counts as cooling down.
    /// </summary>
    public bool isShowGachaAdButton()
    {
        if (showGachaAdButtonTime.TimeUntil.Ticks < 0 || showGachaAdButtonTime.TimeUntil.TotalMilliseconds < 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the launcher ad button, which starts hidden; refreshGachaAdButton decides when to
    /// show it. Its "gachaTime" child becomes the countdown label that LateUpdate drives.
    /// </summary>
    public void showGachaAdButton()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[2])
        {
            return;
        }
        adButtonObj = Instantiate(Resources.Load<GameObject>("Valdedor/GachaAdButton"));
        adButtonObj.transform.SetParent(Game.Instance.rootTransform.Find(buttonPath), false);
        adButtonObj.transform.localPosition = new Vector3(6f, -1.5f, 0);
        adButtonObj.transform.localRotation = Quaternion.identity;
        adButtonObj.transform.localScale = Vector3.one;

        adButtonObj.GetComponent<MeshButton>().onClick.AddListener(delegate
        {
            showVideo(ADPOSITION_GACHA);
        });
        gachaAdButtonTimeFR = adButtonObj.transform.Find("gachaTime").GetComponent<FontRenderer>();
        adButtonObj.SetActive(false);
    }

    /// <summary>
    /// Builds the retry button under the capsule reward panel, also starting hidden. Clicks go to
    /// its "againAPrize" child rather than to the root.
    /// </summary>
    public void showGachaAdButtonRetry()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[3])
        {
            return;
        }
        adButtonRetryObj = Instantiate(Resources.Load<GameObject>("Valdedor/GachaAdButtonRetry"));
        adButtonRetryObj.transform.SetParent(Game.Instance.rootTransform.Find(buttonRetryPath), false);
        adButtonRetryObj.transform.localPosition = Vector3.zero;
        adButtonRetryObj.transform.localRotation = Quaternion.identity;
        adButtonRetryObj.transform.localScale = Vector3.one;

        GameObject retryButton = adButtonRetryObj.transform.Find("againAPrize").gameObject;
        retryButton.GetComponent<MeshButton>().onClick.AddListener(delegate
        {
            showVideo(ADPOSITION_GACHA_RETRY);
        });

        adButtonRetryObj.SetActive(false);
    }

    /// <summary>
    /// Shows the launcher button whenever an incentivised ad is available. The button is clickable
    /// only after the cooldown; during the cooldown it is disabled and the countdown label is
    /// turned on. It expects showGachaAdButton to have created the button first.
    /// </summary>
    public void refreshGachaAdButton()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[2])
        {
            return;
        }
        if (SteppyAds.IsIncentivisedAvailable())
        {
            adButtonObj.SetActive(true);
            if (isShowGachaAdButton())
            {
                adButtonObj.GetComponent<MeshButton>().interactable = true;
                Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoFreeGacha, new Dictionary<string, object>()
                {
                    { "SHOW", "1"},
                });
                Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
                {
                    { "VideoGacha", "SHOW" }
                });
            }
            else
            {
                adButtonObj.GetComponent<MeshButton>().interactable = false;
                if (gachaAdButtonTimeFR != null)
                {
                    gachaAdButtonTimeFR.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            adButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the retry button when an ad is available, unless a retry reward was just granted and
    /// isYodo1PurchaseLaunch is set. In that case it hides the button once and clears the flag. The
    /// SHOW analytics are sent only if the button ends up active.
    /// </summary>
    public void refreshGachaAdButtonRetry()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[3])
        {
            return;
        }
        if (SteppyAds.IsIncentivisedAvailable())
        {
            adButtonRetryObj.SetActive(true);
        }
        if (isClickRetryButton && isYodo1PurchaseLaunch)
        {
            isClickRetryButton = false;
            adButtonRetryObj.SetActive(false);
        }
        if (adButtonRetryObj.activeSelf)
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoRestart, new Dictionary<string, object>()
            {
                 { "SHOW", "1"},
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
            {
                { "VideoGachaRestart", "SHOW" }
            });
        }
    }

    /// <summary>
    /// Null-guarded because the retry button is never created when its feature flag is off.
    /// </summary>
    public void controlGachaAdButtonObj(bool isActive)
    {
        if (adButtonRetryObj != null)
        {
            adButtonRetryObj.SetActive(isActive);
        }
    }

    /// <summary>
    /// On the first call, anchors the leaderboards button to the bottom-right corner and places the
    /// new menu button beside it under the same parent. Later calls only reactivate the existing
    /// button.
    /// </summary>
    public void showGachaAdButtonMenu()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[0])
        {
            return;
        }
        if (adButtonMenuObj == null)
        {
            var leaderboard = Game.Instance.rootTransform.Find(LeaderboardsPath).GetComponent<RectTransform>();
            leaderboard.anchorMin = new Vector2(1f, 0f);
            leaderboard.anchorMax = new Vector2(1f, 0f);
            leaderboard.anchoredPosition3D = new Vector3(-4.5f, 1.5f, 0);
            adButtonMenuObj = Instantiate(Resources.Load<GameObject>("Valdedor/GachaAdButtonMenu"));
            adButtonMenuObj.transform.SetParent(leaderboard.parent, false);
            adButtonMenuObj.transform.localPosition = new Vector3(-6f, -8.5f, 0);
            adButtonMenuObj.transform.localRotation = Quaternion.identity;
            adButtonMenuObj.transform.localScale = Vector3.one;
            adButtonMenuObj.GetComponent<MeshButton>().onClick.AddListener(delegate
            {
                WinAPrizeButtonPressed();
            });
        }
        else
        {
            adButtonMenuObj.SetActive(true);
        }

    }

    /// <summary>
    /// Picks the menu button's look in priority order. With enough coins for a prize, it flashes
    /// with the coin icon. With too few coins, an available ad and an expired cooldown, it flashes
    /// with the ad icon. Otherwise it uses the coin icon without flashing. Each branch logs its own
    /// SHOW event.
    /// </summary>
    public void refreshGachaAdButtonMenu()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[0])
        {
            return;
        }
        MeshButton adButtonMenuButton = adButtonMenuObj.GetComponent<MeshButton>();
        int currentCoins = Inventory.Instance.Coins.Value;
        if (adButtonMenuButton!=null && currentCoins >= MainButtons.coinsNeededForNextPrize)
        {
            adButtonMenuButton.flashInvertColours = true;
            adButtonMenuButton.icon = GlobalReferences.Instance.Yodo1UIButtonIconCoinForCharacter;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
        }
        else if (adButtonMenuButton != null && currentCoins < MainButtons.coinsNeededForNextPrize && SteppyAds.IsIncentivisedAvailable() && isShowGachaAdButton())
        {
            adButtonMenuButton.flashInvertColours = true;
            adButtonMenuButton.icon = GlobalReferences.Instance.Yodo1UIButtonIconAdForGacha;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_MenuVideoForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_MenuVideoForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
        }
        else if (adButtonMenuButton != null)
        {
            adButtonMenuButton.flashInvertColours = false;
            adButtonMenuButton.icon = GlobalReferences.Instance.Yodo1UIButtonIconCoinForCharacter;
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "SHOW", 1}
            });
        }
    }

    /// <summary>
    /// Returns true under the same too-few-coins, ad-available and cooldown-over test as the menu's
    /// ad branch. As a side effect, it switches the main win-a-prize button to the ad icon; the
    /// false path leaves the icon unchanged.
    /// </summary>
    public bool isShowGachaAdButtonEndGame()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[1])
        {
            return false;
        }
        int currentCoins = Inventory.Instance.Coins.Value;
        if (currentCoins < MainButtons.coinsNeededForNextPrize && SteppyAds.IsIncentivisedAvailable() && isShowGachaAdButton())
        {
            MainButtons.Instance.winAPrizeButton.GetComponent<MeshButton>().icon = GlobalReferences.Instance.Yodo1UIButtonIconAdForGacha;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Repeats the menu's ad-versus-coin test only to choose which CLICK event to log. The score
    /// reset and the main buttons' handler run in both cases.
    /// </summary>
    public void WinAPrizeButtonPressed() {
        MeshButton adButtonMenuButton = adButtonMenuObj.GetComponent<MeshButton>();
        int currentCoins = Inventory.Instance.Coins.Value;
        if (adButtonMenuButton != null && currentCoins < MainButtons.coinsNeededForNextPrize && SteppyAds.IsIncentivisedAvailable() && isShowGachaAdButton())
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_MenuVideoForGacha, new Dictionary<string, object>()
            {
                { "CLICK", 1}
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_MenuVideoForGacha, new Dictionary<string, object>()
            {
                { "CLICK", 1}
            });
        }
        else
        {
            Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "CLICK", 1}
            });
            Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_MenuCoinForGacha, new Dictionary<string, object>()
            {
                { "CLICK", 1}
            });
        }

        Score.Instance.ResetScore();
        Game.Instance.mainButtons.WinAPrizeButtonPressed();
    }

    /// <summary>
    /// Builds mm:ss and prefixes whole hours only when there is at least one. For 1 h 5 m 9 s,
    /// Minutes gives "05:", hours 1 gives "01:05:", and seconds make "01:05:09". For 3 m 7 s the
    /// result is "03:07". Because TotalHours includes days, 26 hours prints as "26:…".
    /// </summary>
    public string FormattedTimeString(TimeSpan span)
    {
        string result = span.Minutes.ToString("00") + ":";
        int hours = (int)span.TotalHours;
        if (hours > 0)
        {
            result = hours.ToString("00") + ":" + result;
        }
        result += span.Seconds.ToString("00");
        return result;
    }
    #endregion

    #region Event FreeGiftDouble
    /// <summary>
    /// Used by both the back button and the double reward: it hides the overlay, clears the
    /// visibility flag and pays out whatever amount the coin label currently holds.
    /// </summary>
    public void backFreeGift()
    {
        isShowFreeGiftAdButton = false;
        freeGiftDoubleButtonObj.SetActive(false);
        addCoin();
    }

    /// <summary>
    /// Returns false when the feature flag is off or no ad is available, and in that case creates
    /// nothing. The first successful call builds the overlay under the root transform and wires its
    /// back and double buttons; later calls reactivate the overlay and the coins label.
    /// </summary>
    public bool isShowFreeGiftDoubleAdButton()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[5] || !SteppyAds.IsIncentivisedAvailable())
        {
            return false;
        }
        if (freeGiftDoubleButtonObj == null)
        {
            GameObject freeGiftDoubleButton = Instantiate(Resources.Load<GameObject>("Valdedor/FreeGiftDoubleButton"));
            freeGiftDoubleButton.transform.SetParent(Game.Instance.rootTransform, false);

            // The overlay's "GameObject" child is what gets shown and hidden, not the instantiated
            // root.
            freeGiftDoubleButtonObj = freeGiftDoubleButton.transform.Find("GameObject").gameObject;

            GameObject backButton = freeGiftDoubleButtonObj.transform.Find("back").gameObject;
            backButton.GetComponent<MeshButton>().onClick.AddListener(delegate
            {
                backFreeGift();
            });

            GameObject doubleButton = freeGiftDoubleButtonObj.transform.Find("DoubleButton").gameObject;
            doubleButton.GetComponent<MeshButton>().onClick.AddListener(delegate
            {
                showVideo(ADPOSITION_FREEGIFT);
            });

            coinsEarnedText = Game.Instance.rootTransform.Find("GameScene/DeliveryAnimation/Base/Crate/CoinsEarned").GetComponent<FontRenderer>();
        }
        else
        {
            freeGiftDoubleButtonObj.SetActive(true);
            coinsEarnedText.gameObject.SetActive(true);
        }
        Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoGiftDoubleCoin, new Dictionary<string, object>()
        {
            { "SHOW", "1"}
        });
        Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
        {
            { "VideoGiftDoubleCoin", "SHOW" }
        });
        return true;
    }

    /// <summary>
    /// Sets the label amount to twice the stored gift. For example, currentFreeGiftCoin 50 becomes
    /// 100, which addCoin then pays out.
    /// </summary>
    private void freeGiftDouble()
    {
        coinsEarnedText.numberToInsert = currentFreeGiftCoin * 2;
        backFreeGift();
    }

    /// <summary>
    /// Sends the label's amount to AddCollectedCoins from the label's position. The first argument
    /// is 2 when the coin doubler is owned and 1 otherwise. The sixth argument is 1.5 divided by
    /// the amount, so 100 coins pass 0.015.
    /// </summary>
    private void addCoin()
    {
        Game.Instance.AddCollectedCoins(
            (Game.CoinDoublerOwned ? 2 : 1),
            coinsEarnedText.transform.position,
            Quaternion.identity,
            Coin.Destination.CoinCounter_MainMenu,
            coinsEarnedText.numberToInsert,
            1.5f / coinsEarnedText.numberToInsert,
            false,
            false);
    }
    #endregion

    #region Event MissionDouble
    /// <summary>
    /// Returns without logging when the feature flag is off or no ad is available. With an active
    /// mission stand, the first call shrinks the accept button to 7×3, shifts it and adds the ad
    /// button beside it; later calls reactivate that button. The SHOW analytics are sent even when
    /// there is no active stand.
    /// </summary>
    public void showMissionAdButton()
    {
        if (!Game.Instance.yodo1Control.yodo1VideoData[4] || !SteppyAds.IsIncentivisedAvailable())
        {
            return;
        }
        if(MissionStand.ActiveInstance != null && missionAdButton == null)
        {
            GameObject objMissionAcceptButton = MissionStand.ActiveInstance.zoomedInMenu.Find("MissionAcceptButton").gameObject;
            if (objMissionAcceptButton != null)
            {
                RectTransform objMissionAcceptButtonRect = objMissionAcceptButton.GetComponent<RectTransform>();
                objMissionAcceptButtonRect.anchoredPosition3D = new Vector3(-2f, 0, 0);
                objMissionAcceptButtonRect.sizeDelta = new Vector2(7f, 3f);
                missionAdButton = Instantiate(Resources.Load<GameObject>("Valdedor/MissionAdButton"));
                missionAdButton.transform.SetParent(objMissionAcceptButton.transform.parent, false);
                RectTransform missionAdButtonRect = missionAdButton.GetComponent<RectTransform>();
                missionAdButtonRect.anchoredPosition3D = new Vector3(-3.5f, 0, 0);
                missionAdButtonRect.localRotation = Quaternion.identity;
                missionAdButtonRect.localScale = Vector3.one;
                missionAdButton.GetComponent<MeshButton>().onClick.AddListener(delegate
                {
                    showVideo(ADPOSITION_MISSION);
                });
            }
        }
        else if(MissionStand.ActiveInstance != null && missionAdButton != null)
        {
            missionAdButton.SetActive(true);
        }
        Yodo1CurrentAnalytics.UnityCustomEvent(Yodo1CurrentAnalytics.UnityAnalytics_VideoMissionDoubleCoin, new Dictionary<string, object>()
        {
            { "SHOW", "1"}
        });
        Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_AD, new Dictionary<string, object>()
        {
            { "VideoMissionDoubleCoin", "SHOW" }
        });
    }


    /// <summary>
    /// Setting true doubles the reward on the active stand by adding the label's amount to itself,
    /// for example 30 to 60, and then hides the ad button. Setting false only stores the flag.
    /// </summary>
    public bool isMissionDoubleCoin
    {
        get
        {
            return isDoubleCoin;
        }
        set
        {
            isDoubleCoin = value;
            if (MissionStand.ActiveInstance!= null && value)
            {
                MissionStand.ActiveInstance.rewardText.numberToInsert += MissionStand.ActiveInstance.rewardText.numberToInsert;
                if (missionAdButton != null)
                {
                    missionAdButton.SetActive(false);
                }
            }
        }
    }
    #endregion
}
