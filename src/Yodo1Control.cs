/*
 * Sets up Yodo1 advertising for the game scene. On wake it places a holiday prefab and hides the
 * holiday calendar. On start it initialises the SDK, registers both ad callbacks and copies server
 * string parameters into this component's fields. Those fields drive the public rule methods, such
 * as whether a revive video may be offered and whether the new-year event is active. SDK ad events
 * are turned into short strings and passed to the static delegates, which other code must assign
 * or the events are dropped. Devices on the server's test list get two extra buttons that show a
 * video or an interstitial on demand.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using Yodo1JSON;
using UnityEngine.Events;
using Yodo1Unity;
using E7.Serialization;
public class Yodo1Control : MonoBehaviour {
    //视频激励广告vip购买回调
    public delegate void Yodo1RewardVideoDelegate(string adEvent);
    /// <summary>
    /// Static, so one subscriber is shared by every instance. VideoCallback calls it with strings
    /// such as "available", "hide" or "incentivized_result_complete", and does nothing while it is
    /// null.
    /// </summary>
    public static Yodo1RewardVideoDelegate yodo1RewardVideoDelegate;
    //插屏广告vip广告播放回调
    public delegate void Yodo1InterstitialAdDelegate(string adEvent);
    /// <summary>
    /// Receives the translated event strings from InterstitialCallback. Like the video delegate it
    /// is static and is skipped while null.
    /// </summary>
    public static Yodo1InterstitialAdDelegate yodo1InterstitialAdDelegate;

    //官网渠道2019春节

    public GameObject HolidayObj;

    //是否显示KTPlay按钮
    public bool isShowKTPlay;

    //当前起点
    public int startingPoint;

    ///////////////////////////////////
    ///////////服务器端参数///////////////
    ///////////////////////////////////
    //{"secTimeAfterGameStart": 90, "minTimeAfterRewardAd": 15, "minDistance": 200}
    public int[] yodo1InterstitialData = new int[] { 90, 200, 15, 3 };
    /// <summary>
    /// Parallel to yodo1InterstitialData: the value for InterstitialKeys[i] is stored at index i.
    /// So the defaults read secTimeAfterGameStart 90, minDistance 200, minTimeAfterRewardAd 15 and
    /// minTimeAfterInterstitial 3, whatever order the server JSON uses. Both arrays must keep the
    /// same length and order.
    /// </summary>
    private string[] InterstitialKeys = new string[] { "secTimeAfterGameStart", "minDistance", "minTimeAfterRewardAd", "minTimeAfterInterstitial" };

    /// <summary>
    /// Indexed like videoKeys. All six flags start false and become true only when the server sends
    /// "on" for the matching key.
    /// </summary>
    public bool[] yodo1VideoData = new bool[6];
    private string[] videoKeys = new string[] { "gachaSelectworld", "gachaEndGame", "gacha", "gachaRetry", "mission", "freegift" };

    //chineseNewYearDate
    public string[] chineseNewYearData = new string[] { "off", "2019.2.4", "2019.2.19" };
    /// <summary>
    /// Lines up with chineseNewYearData: index 0 is the on/off flag, 1 the start date and 2 the end
    /// date. isChineseNewYearActive and isAfterChineseNewYear read them by position.
    /// </summary>
    private string[] chineseNewYearKeys = new string[] { "chineseNewYearActive", "startDate", "endDate" };
    public int CNYLaunchIndex = -1;


    /// <summary>
    /// This is the server-supplied comma-separated list of test device ids, lowercased. It is
    /// read only inside isShowAdButton.
    /// </summary>
    private string testDeviceIds = string.Empty;

    /// <summary>
    /// Three tiers read by Yodo1ShowReviveVideoRule. Indices 0–2 are the lower best score, the
    /// exclusive upper best score and the minimum run score; 3–5 are the same for the second tier;
    /// 6–7 are a lower best score with no upper bound and its minimum run. With these defaults a
    /// best of 0–49 needs 10, 50–99 needs 20 and 100 or more needs 30.
    /// </summary>
    private int[] distanceRule = { 0, 50, 10, 50, 100, 20, 100, 30 };
    /// <summary>
    /// Number of deaths in a row on the same crack that makes isSameCrackDead return true. The
    /// server parameter sameCrackRule replaces it.
    /// </summary>
    private int sameCrackRule = 3;
    /// <summary>
    /// The crack of the current same-crack streak, compared by reference with yodo1CurrentCrack.
    /// That field is public and must be set from outside before a crack death is checked.
    /// </summary>
    private Crack yodo1DeathCrack = null;
    public Crack yodo1CurrentCrack = null;
    /// <summary>
    /// Deaths counted in the current streak. It is reset to 0 when the threshold is hit and to 1
    /// when a different crack kills.
    /// </summary>
    private int yodo1SameCrackDeadCount = 0;
    /// <summary>
    /// Relies on Game.Instance and its rootTransform being ready when this component wakes, since
    /// both Find calls walk that hierarchy.
    /// </summary>
    void Awake()
    {
        // Loads the prefab from a Resources path and parents it under the world objects with a
        // fixed local placement, so its position is relative to that parent.
        HolidayObj = (GameObject)Instantiate(Resources.Load("Yodo1/ChineseNewYear"));
        HolidayObj.transform.parent = Game.Instance.rootTransform.Find("GameScene/WorldStuff");
        HolidayObj.transform.localPosition = new Vector3(16.9f, 0.0f, 9.6f);
        HolidayObj.transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        HolidayObj.transform.localScale = Vector3.one;


        // The calendar already in the scene is hidden so that only the instantiated holiday object
        // shows.
        GameObject holidayCalendar = Game.Instance.rootTransform.Find("GameScene/WorldStuff/HolidayCalendar").gameObject;
        if (holidayCalendar != null)
        {
            holidayCalendar.SetActive(false);
        }

    }
    // Use this for initialization
    void Start()
    {
        Debug.Log("Yodo1 Initialise Ad");
        // The SDK is initialised and both callbacks are registered before any parameter is read or
        // any ad is shown, so events from later ad calls reach InterstitialCallback and
        // VideoCallback.
        Yodo1U3dSDK.InitWithAppKey("YOUR_YODO1_APP_KEY");
        Yodo1U3dAdvert.SetInterstitialAdDelegate(new Yodo1U3dAdvertDelegate.InterstitialAdDelegate(InterstitialCallback));
        Yodo1U3dAdvert.SetRewardVideoDelegate(new Yodo1U3dAdvertDelegate.RewardVideoDelegate(VideoCallback));

        if (Game.IsDemo)
        {
            Yodo1U3dSDK.SetLogEnabled(true);
        }

        // This runs before the device check below because it fills the testDeviceIds field that
        // isShowAdButton compares against.
        getStringParams();
        //是否显示试听按钮
        string deviceId = Yodo1U3dUtils.getDeviceId().ToLower();
        Debug.Log("Yoodo1SDK deviceId: " + deviceId);
        // The id is lowercased to match testDeviceIds, which getStringParams also lowercases, so
        // the comparison ignores case.
        if (isShowAdButton(deviceId))
        {
            //显示视频按钮
            GameObject gameObj = Instantiate(Resources.Load<GameObject>("Yodo1/ShowVideo"));
            // Both test buttons go under the safe-area top offset of the world select menu. The
            // second reuses this parent and sits 3 units lower.
            gameObj.transform.parent = Game.Instance.rootTransform.Find("WorldSelectMenu/WorldSelectCanvas/CanvasSafeArea/TopOffset");
            gameObj.transform.localPosition = new Vector3(5.5f, 8.5f, 0);
            gameObj.transform.localRotation = Quaternion.identity;
            gameObj.transform.localScale = Vector3.one;
            // The clicks call the SDK directly without checking readiness; results arrive through
            // the registered callbacks.
            gameObj.GetComponent<MeshButton>().onClick.AddListener(() =>
            {
                Yodo1U3dAdvert.ShowRewardVideo();
            });

            //显示插屏按钮
            GameObject gameObj2 = Instantiate(Resources.Load<GameObject>("Yodo1/ShowInterstitial"));
            gameObj2.transform.parent = gameObj.transform.parent;
            gameObj2.transform.localPosition = new Vector3(5.5f, 5.5f, 0);
            gameObj2.transform.localRotation = Quaternion.identity;
            gameObj2.transform.localScale = Vector3.one;
            gameObj2.GetComponent<MeshButton>().onClick.AddListener(() =>
            {
                Yodo1U3dAdvert.ShowInterstitialAd();
            });
        }


    }
    /// <summary>
    /// This is true when deviceId exactly matches the whole list or one of its comma-separated
    /// entries. Empty entries are ignored, and either side being empty gives false.
    /// </summary>
    private bool isShowAdButton(string deviceId)
    {
        if (Utils.IsNullOrEmpty(testDeviceIds) || Utils.IsNullOrEmpty(deviceId))
        {
            return false;
        }

        // Example: list "abc,,def" and device "def" split into "abc", "" and "def", and the third
        // entry matches. Entries are not trimmed, so "abc, def" does not match "def".
        if (testDeviceIds.Contains(","))
        {
            string[] deviceIds = testDeviceIds.Split(',');
            for (int i = 0; i < deviceIds.Length; i++)
            {
                if (Utils.IsNotNullOrEmpty(deviceIds[i]) && deviceIds[i].Equals(deviceId))
                {
                    return true;
                }
            }
        }
        else if (testDeviceIds.Equals(deviceId))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Reads each server string parameter in turn and overwrites the matching field only when the
    /// parameter is non-empty, so missing parameters keep their defaults. int.Parse throws on
    /// non-numeric text, which leaves every later parameter in this method unread.
    /// </summary>
    private void getStringParams()
    {
        //相同的裂痕死亡触发规则
        string _sameCrackRule = Yodo1U3dUtils.StringParams("sameCrackRule", string.Empty);
        if (Utils.IsNotNullOrEmpty(_sameCrackRule))
        {
            Debug.Log("StringParams sameCrackRule: " + _sameCrackRule);
            sameCrackRule = int.Parse(_sameCrackRule);
        }

        //扭蛋按钮等待时间
        string _gachaAdButtonTime = Yodo1U3dUtils.StringParams("gachaAdButtonTime", string.Empty);
        if (Utils.IsNotNullOrEmpty(_gachaAdButtonTime))
        {
            Debug.Log("StringParams _gachaAdButtonTime: " + _gachaAdButtonTime);
            // This writes into Yodo1AdManager.instance, so that singleton must exist before Start
            // runs.
            Yodo1AdManager.instance.gachaAdButtonTime = int.Parse(_gachaAdButtonTime);
        }

        //Distance规则
        string _distanceRule = Yodo1U3dUtils.StringParams("distanceRule", string.Empty);
        if (Utils.IsNotNullOrEmpty(_distanceRule))
        {
            Debug.Log("StringParams _distanceRule: " + _distanceRule);
            // Entries are applied by position. ",60" changes only distanceRule[1] to 60; empty
            // entries keep their default and entries past the eighth are ignored.
            string[] arr_distanceRule = _distanceRule.Split(',');
            for (int i = 0; i < arr_distanceRule.Length; i++)
            {
                if (Utils.IsNotNullOrEmpty(arr_distanceRule[i]))
                {
                    if (i < distanceRule.Length)
                    {
                        distanceRule[i] = int.Parse(arr_distanceRule[i]);
                    }
                }
            }
        }

        //免费礼包时间
        string _giftTime = Yodo1U3dUtils.StringParams("giftTimes", string.Empty);
        if (Utils.IsNotNullOrEmpty(_giftTime))
        {
            Debug.Log("StringParams _giftTime: " + _giftTime);
            string[] arr_giftTime = _giftTime.Split(',');
            Yodo1AdManager.instance.giftTimes = null;
            // giftTimes becomes a new array sized to the entry count. The first two entries are
            // minutes and the rest hours, so "30,60,2" gives 30 min, 60 min and 2 h. An empty
            // entry stays TimeSpan.Zero.
            Yodo1AdManager.instance.giftTimes = new TimeSpan[arr_giftTime.Length];
            for (int i = 0; i < arr_giftTime.Length; i++)
            {
                if (Utils.IsNotNullOrEmpty(arr_giftTime[i]))
                {
                    if (i < 2)
                    {
                        Yodo1AdManager.instance.giftTimes[i] = TimeSpan.FromMinutes(int.Parse(arr_giftTime[i]));
                    }
                    else
                    {
                        Yodo1AdManager.instance.giftTimes[i] = TimeSpan.FromHours(int.Parse(arr_giftTime[i]));
                    }
                }
            }
        }

        //youdo1VideoData
        string _videoData = Yodo1U3dUtils.StringParams("videoData", string.Empty);
        if (Utils.IsNotNullOrEmpty(_videoData))
        {
            Debug.Log("StringParams _videoData: " + _videoData);
            // The expected shape is an object with a "videoData" list of objects. Every object in
            // the list is applied in order, so a key repeated in a later object wins. A flag is
            // true only for the value "on" in any case, any other value turns it off, and keys
            // absent from every object keep their current flag.
            Dictionary<string, object> jsonVideoData = (Dictionary<string, object>)Yodo1JSON.JSONObject.Deserialize(_videoData);

            if (jsonVideoData != null && jsonVideoData.ContainsKey("videoData"))
            {
                List<object> dataListVideoData = (List<object>)jsonVideoData["videoData"];

                foreach (Dictionary<string, object> dataVideoData in dataListVideoData)
                {
                    if (dataVideoData == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < videoKeys.Length; i++)
                    {
                        String key = videoKeys[i];
                        if (dataVideoData.ContainsKey(key))
                        {
                            if (dataVideoData[key].ToString().ToLower().Equals("on"))
                            {
                                yodo1VideoData[i] = true;
                            }
                            else
                            {
                                yodo1VideoData[i] = false;
                            }
                        }
                    }
                }
            }

        }


        //yodo1InterstitialData
        string _interstitialData = Yodo1U3dUtils.StringParams("interstitialData", string.Empty);
        if (Utils.IsNotNullOrEmpty(_interstitialData))
        {
            Debug.Log("StringParams _interstitialData: " + _interstitialData);
            // Same shape as videoData but under "interstitialData". Each matched value is parsed
            // as an integer and negative numbers are ignored, so {"minDistance": -1} leaves 200 in
            // place.
            Dictionary<string, object> jsonInterstitialData = (Dictionary<string, object>)Yodo1JSON.JSONObject.Deserialize(_interstitialData);

            if (jsonInterstitialData != null && jsonInterstitialData.ContainsKey("interstitialData"))
            {
                List<object> dataListInterstitialData = (List<object>)jsonInterstitialData["interstitialData"];

                foreach (Dictionary<string, object> dataInterstitialData in dataListInterstitialData)
                {
                    if (dataInterstitialData == null)
                    {
                        continue;
                    }

                    Debug.Log("StringParams item: " + dataInterstitialData);

                    for (int i = 0; i < InterstitialKeys.Length; i++)
                    {
                        String key = InterstitialKeys[i];
                        if (dataInterstitialData.ContainsKey(key))
                        {
                            int value = int.Parse(dataInterstitialData[key].ToString());
                            if (value >= 0)
                            {
                                yodo1InterstitialData[i] = value;
                            }
                        }

                    }
                }

            }
        }


        //chineseNewYearActive
        string _chineseNewYearActive = Yodo1U3dUtils.StringParams("chineseNewYearDate", string.Empty);
        if (Utils.IsNotNullOrEmpty(_chineseNewYearActive))
        {
            Debug.Log("StringParams _chineseNewYearActive: " + _chineseNewYearActive);
            // Values under "chineseNewYearDate" are lowercased and stored as text by key position.
            // The dates are parsed only later, by the two date checks, so a bad date does not fail
            // here.
            Dictionary<string, object> jsonChinaData = (Dictionary<string, object>)Yodo1JSON.JSONObject.Deserialize(_chineseNewYearActive);

            if (jsonChinaData != null && jsonChinaData.ContainsKey("chineseNewYearDate"))
            {
                List<object> dataListChinaData = (List<object>)jsonChinaData["chineseNewYearDate"];

                foreach (Dictionary<string, object> dataChinaData in dataListChinaData)
                {
                    if (dataChinaData == null)
                    {
                        continue;
                    }

                    Debug.Log("StringParams item: " + dataChinaData);

                    for (int i = 0; i < chineseNewYearKeys.Length; i++)
                    {
                        String key = chineseNewYearKeys[i];
                        if (dataChinaData.ContainsKey(key))
                        {
                            chineseNewYearData[i] = dataChinaData[key].ToString().ToLower();


                        }

                    }

                }
            }
        }



        //KTPlayEnable
        string _isShowKTPlay = Yodo1U3dUtils.StringParams("KTPlayEnable", string.Empty);
        if (Utils.IsNotNullOrEmpty(_isShowKTPlay))
        {
            Debug.Log("StringParams _isShowKTPlay: " + _isShowKTPlay);

            // Any value other than "on" in any case switches the flag off; with no parameter the
            // serialized value stays.
            isShowKTPlay = _isShowKTPlay.ToLower().Equals("on") ? true : false;
        }

        //deviceId
        string _deviceId = Yodo1U3dUtils.StringParams("deviceId", string.Empty);
        if (Utils.IsNotNullOrEmpty(_deviceId))
        {
            // Stored lowercased for isShowAdButton. Without this parameter the list stays empty
            // and no device gets the test buttons.
            testDeviceIds = _deviceId.ToLower();
        }
    }






    /// <summary>
    /// True only when the flag is "on" and local time is at or after the start date. The end date
    /// is not looked at here; isAfterChineseNewYear covers it. Convert.ToDateTime parses with the
    /// current culture and throws if the text is not a date.
    /// </summary>
    public bool isChineseNewYearActive()
    {
        bool isActive = false;
        if (chineseNewYearData[0].Equals("on"))
        {
            isActive = true;
        }
        else
        {
            return false;
        }
        DateTime startDate = System.Convert.ToDateTime(chineseNewYearData[1]);
        if (DateTime.Compare(System.DateTime.Now, startDate) >= 0)
        {
            isActive = true;
        }
        else
        {
            return false;
        }
        return isActive;
    }

    /// <summary>
    /// True once local time is strictly past the end date. The on/off flag is not consulted.
    /// </summary>
    public bool isAfterChineseNewYear()
    {
        DateTime endDate = System.Convert.ToDateTime(chineseNewYearData[2]);
        if (System.DateTime.Compare(System.DateTime.Now, endDate) > 0)
        {
            return true;
        }
        return false;
    }





    //插屏广告
    public static bool InterstitialIsReady()
    {
        // These static wrappers forward straight to the SDK. The outcome of a show call comes back
        // through the callbacks registered in Start, not through a return value.
        return Yodo1U3dAdvert.InterstitialIsReady();

    }

    //插屏广告
    public static void ShowInterstitial()
    {
        Debug.Log("Yodo1 show interstitial");
        Yodo1U3dAdvert.ShowInterstitialAd();
    }

    //视频广告
    public static bool VideoIsReady()
    {
        return Yodo1U3dAdvert.VideoIsReady();

    }

    //视频广告
    public static void ShowVideo()
    {
        Debug.Log("Yodo1 show video");
        Yodo1U3dAdvert.ShowRewardVideo();
    }

    /* 插屏广告回调 */
    private void InterstitialCallback(Yodo1U3dConstants.AdEvent adEvent)
    {
        // With no subscriber the event is dropped before it is even logged. Events not matched
        // below fall through as "failed", and AdEventShowSuccess is passed on as an empty string.
        if (yodo1InterstitialAdDelegate == null)
        {
            return;
        }

        string interstitialEvent = "failed";
        Debug.Log("InterstitialAdDelegate:" + adEvent);

        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClick)
        {
            interstitialEvent = "Click";
            Debug.Log("Interstital点击广告");

        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            interstitialEvent = "hide";
            Debug.Log("Interstital关闭广告");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventLoaded)
        {
            interstitialEvent = "available";
            Debug.Log("Interstital下载好了广告");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventLoadFail)
        {
            interstitialEvent = "fetch_failed";
            Debug.Log("Interstital广告加载失败：");

        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowFail)
        {
            interstitialEvent = "failed";
            Debug.Log("Interstital广告展示失败：");

        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventFinish)
        {
            // For interstitials AdEventFinish is reported as "show", while the video path turns it
            // into "incentivized_result_complete".
            interstitialEvent = "show";
            Debug.Log("Interstital广告展示成功");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowSuccess)
        {
            interstitialEvent = string.Empty;

            Debug.Log("Interstital广告展示成功");
        }

        yodo1InterstitialAdDelegate(interstitialEvent);

    }

    /* 视频广告回调 */
    private void VideoCallback(Yodo1U3dConstants.AdEvent adEvent)
    {
        Debug.Log("VideoCallback " + adEvent);
        // Unlike the interstitial path, the raw event is logged before the subscriber check.
        if (yodo1RewardVideoDelegate == null)
        {
            return;
        }
        Debug.Log("VideoCallback1");

        string rewardVideoEvent = "failed";
        if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClick)
        {
            rewardVideoEvent = "Click";
            Debug.Log("Video点击广告");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventClose)
        {
            rewardVideoEvent = "hide";
            Debug.Log("Video关闭广告");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventLoaded)
        {
            rewardVideoEvent = "available";
            Debug.Log("Video下载好了广告");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventLoadFail)
        {
            rewardVideoEvent = "fetch_failed";
            Debug.Log("Video广告加载失败：");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowFail)
        {
            rewardVideoEvent = "failed";
            Debug.Log("Video广告展示失败：");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventFinish)
        {
            // Only AdEventFinish produces this string; a close without it arrives as "hide".
            rewardVideoEvent = "incentivized_result_complete";
            Debug.Log("Video广告展示成功");
        }
        else if (adEvent == Yodo1U3dConstants.AdEvent.AdEventShowSuccess)
        {
            rewardVideoEvent = string.Empty;

            Debug.Log("Interstital广告展示成功");
        }

        yodo1RewardVideoDelegate(rewardVideoEvent);


    }



    /// <summary>
    /// 复活广告
    /// </summary>
    /// <returns></returns>
    public bool Yodo1ShowReviveVideoRule()
    {
        // Returns false before the tutorial is passed and in checkpoint challenge, race track or
        // Halloween worlds. Otherwise it is true when the run score meets the tier chosen by the
        // best score, or else when isSameCrackDead reports a completed streak.
        Game game = Game.Instance;
        int distanceReached = Inventory.Instance.DistanceReached.Value;
        //当前距离
        int bestScore = Inventory.Instance.BestScore.Value;

        if (!game.hasPassedTutorial || game.currentWorldType == WorldType.CheckpointChallenge || game.currentWorldType == WorldType.RaceTrack || game.currentWorldType == WorldType.Halloween)
        {
            return false;
        }

        int currentWalkDistance = 0;
        // startingPoint is worked out from the last checkpoint chunk times the chunk length and
        // kept while it is non-zero. A result of 0 is recomputed on the next call.
        if (startingPoint == 0)
        {
            World world = World.GetWorldForType(game.currentWorldType);
            startingPoint = world.LastCheckpointChunk * World.Instance.chunkLength;
        }

        currentWalkDistance = Score.Instance.score;

        Debug.Log("startingPoint :" + startingPoint + "  distanceReached :" + distanceReached + "  currentWalkDistance :" + currentWalkDistance);
        // Tier trace with defaults: a best score of 75 falls in [50, 100), so a run score of 25
        // passes the minimum of 20 and the method returns true. A best score outside every tier,
        // such as a negative one, checks no minimum.
        if (bestScore >= distanceRule[0] && bestScore < distanceRule[1])
        {
            if (currentWalkDistance >= distanceRule[2])
            {
                return true;
            }
        }
        else if (bestScore >= distanceRule[3] && bestScore < distanceRule[4])
        {
            if (currentWalkDistance >= distanceRule[5])
            {
                return true;
            }
        }
        else if (bestScore >= distanceRule[6])
        {
            if (currentWalkDistance >= distanceRule[7])
            {
                return true;
            }
        }

        // The crack streak is updated only when no distance tier returned true above, so deaths on
        // runs that already qualify are not counted.
        if (isSameCrackDead())
        {
            return true;
        }


        return false;
    }

    /// <summary>
    /// 相同的裂痕两次后不复活
    /// </summary>
    /// <returns></returns>
    bool isSameCrackDead()
    {


        // Trace with sameCrackRule 3: the first crack death on A stores A with count 1 and returns
        // false, a second on A gives count 2 and false, and a third gives 3, which clears the
        // streak and returns true. A death on crack B in between restarts at B with count 1.
        // Deaths of other types return false and leave the streak untouched.
        if (BiPed.Instance.deathType == BiPed.DeathType.Crack)
        {
            if (yodo1DeathCrack == null)
            {
                yodo1DeathCrack = yodo1CurrentCrack;
                yodo1SameCrackDeadCount++;
            }

            else if (yodo1DeathCrack == yodo1CurrentCrack)
            {
                // The cap keeps the count from climbing past the rule. With a rule of 1 the first
                // death still returns false and the next on the same crack returns true.
                if (yodo1SameCrackDeadCount < sameCrackRule)
                {
                    yodo1SameCrackDeadCount++;
                }

                if (yodo1SameCrackDeadCount >= sameCrackRule)
                {
                    yodo1DeathCrack = null;
                    yodo1SameCrackDeadCount = 0;
                    return true;
                }
            }
            else
            {
                yodo1DeathCrack = yodo1CurrentCrack;
                yodo1SameCrackDeadCount = 1;
            }


            return false;
        }
        else
        {
            return false;
        }

    }




    /// <summary>
    /// Swaps both the title mesh and its child Logo mesh to the same language-specific mesh. Any
    /// language other than the two Chinese ones gets the English mesh, and nothing changes if
    /// either MeshFilter is missing.
    /// </summary>
    public void ChangeLogo()
    {
        GameObject logo = Game.Instance.rootTransform.Find("StepManLogo").gameObject;
        MeshFilter titleMesh = logo.GetComponent<MeshFilter>();
        MeshFilter logoMesh = logo.transform.Find("Logo").GetComponent<MeshFilter>();
        if (titleMesh != null && logoMesh != null)
        {
            switch (Translations.Instance.currentLanguage)
            {
                case Translations.SupportedLanguage.ChineseSimplified:
                    titleMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_cn;
                    logoMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_cn;
                    break;
                case Translations.SupportedLanguage.ChineseTraditional:
                    titleMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_tw;
                    logoMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_tw;
                    break;
                default:
                    titleMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_en;
                    logoMesh.mesh = GlobalReferences.Instance.Yodo1StepManLogo_en;
                    break;
            }
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }

    void OnDestroy()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
        }
    }


}
