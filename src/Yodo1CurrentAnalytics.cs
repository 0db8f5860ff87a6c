/*
 * Holds the analytics event names used by the game and static helpers that forward events and
 * purchase data to the Yodo1 analytics SDK or to Unity Analytics. Most fields are public static
 * string names grouped by feature. CustomEvent turns its data into strings in a shared dictionary
 * before sending. For the ad-placement event it also sends an aggregate count for click, show and
 * success values. onceCustomEventAppsflyer uses PlayerPrefs so that an event goes out once until
 * its key is cleared.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Yodo1Unity;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
public class Yodo1CurrentAnalytics
{
    #region 渠道包自定义事件
    //our_name		custom_name		备注
    //INTERSTITIAL_AD	UnityAnalytics_Interstitial	转磁盘复活广告点击
    //GACHA_VIDEO_FREE	UnityAnalytics_VideoFreeGacha 	菜单扭蛋, 免费扭蛋视频点击
    //REVIVE_VIDEO	UnityAnalytics_VideoRevive	结算界面复活点击
    //RETRY_VIDEO	UnityAnalytics_VideoRestart 	结算界面重开游戏Before Gacha video点击
    //MISSION_VIDEO	UnityAnalytics_VideoMissionDoubleCoin 	菜单免费扭蛋界面的任务翻倍观看视频点击
    //DOUBLE_GIFT_VIDEO	UnityAnalytics_VideoGiftDoubleCoin 	中场结算界面，点击免费金币获得视频
    //MENU_BY_COINS	UnityAnalytics_MenuCoinForGacha 	菜单购买Gacha 币
    //MENU_BY_ADS	UnityAnalytics_MenuVideoForGacha 	菜单用视频换gacha 币
    //FREE_GIFT	UnityAnalytics_GiftEndGame	结算界面多送金币

    //	custom_name	our_name	备注
    //	UnityAnalytics_VideoRevive	REVIVE_VIDEO	完成
    //	UnityAnalytics_VideoFreeGacha	FREE_GACHA_VIDEO	完成
    //	UnityAnalytics_VideoRestart	RETRY_VIDEO	完成
    //	UnityAnalytics_VideoGiftDoubleCoin	FREE_GIFT_VIDEO	完成
    //	UnityAnalytics_VideoMissionDoubleCoin	MISSION_VIDEO	完成
    //	UnityAnalytics_Interstitial	INTERSTITIAL_AD，FREQUENTLY_INTERSTITIAL_AD	完成
    //	UnityAnalytics_GiftEndGame	FREE_GIFT	完成
    //	UnityAnalytics_MenuCoinForGacha	MENU_BY_COINS	完成
    //	UnityAnalytics_MenuVideoForGacha	MENU_BY_ADS	完成
    public static string UnityAnalytics_VideoRevive = "UnityAnalytics_VideoRevive";
    /// <summary>
    /// Each constant's value equals its own name, so the value sent is the identifier seen in code.
    /// </summary>
    public static string UnityAnalytics_VideoFreeGacha = "UnityAnalytics_VideoFreeGacha";
    public static string UnityAnalytics_VideoRestart = "UnityAnalytics_VideoRestart";
    public static string UnityAnalytics_VideoGiftDoubleCoin = "UnityAnalytics_VideoGiftDoubleCoin";
    public static string UnityAnalytics_VideoMissionDoubleCoin = "UnityAnalytics_VideoMissionDoubleCoin";
    public static string UnityAnalytics_Interstitial = "UnityAnalytics_Interstitial";
    public static string UnityAnalytics_GiftEndGame = "UnityAnalytics_GiftEndGame";
    public static string UnityAnalytics_MenuCoinForGacha = "UnityAnalytics_MenuCoinForGacha";
    public static string UnityAnalytics_MenuVideoForGacha = "UnityAnalytics_MenuVideoForGacha";
    #endregion

    #region 广告位置事件
    /// <summary>
    /// Event name for ad placements. CustomEvent watches for it and mirrors CLICK, SHOW and SUCCESS
    /// values into Yodo1Analytics_AD_ALL.
    /// </summary>
    public static string Yodo1Analytics_AD = "Yodo1Analytics_AD";
    public static string Yodo1Analytics_AD_ALL = "Yodo1Analytics_AD_ALL";
    /// <summary>
    /// CustomEvent compares against these literal texts rather than the fields, so their spelling
    /// must stay the same for the aggregate count to fire.
    /// </summary>
    public static string CLICK = "CLICK";
    public static string SHOW = "SHOW";
    public static string SUCCESS = "SUCCESS";
    public static string Endgame = "Endgame";
    public static string VideoCoin = "VideoCoin";
    public static string VideoRevive = "VideoRevive";
    public static string Interstitial = "Interstitial";
    #endregion

    #region 礼包事件
    public static string Yodo1Analytics_FreeGift = "Yodo1Analytics_FreeGift";
    public static string Yodo1Analytics_MenuCoinForGacha = "Yodo1Analytics_MenuCoinForGacha";
    public static string Yodo1Analytics_MenuVideoForGacha = "Yodo1Analytics_MenuVideoForGacha";



    #endregion



    #region KT起飞
    public static string Yodo1Analytics_KTPlay_Button = "Yodo1Analytics_KTPlay_Button";
    public static string Yodo1Analytics_KTPlay_Push = "Yodo1Analytics_KTPlay_Push";
    #endregion

    #region 春节礼包

    public static string Yodo1Analytics_ChineseNewYear_Button = "Yodo1Analytics_ChineseNewYear_Button";
    public static string Yodo1Analytics_ChineseNewYear_FreeGift = "Yodo1Analytics_ChineseNewYear_FreeGift";
    public static string Yodo1Analytics_ChineseNewYear_BuyAll =  "Yodo1Analytics_ChineseNewYear_BuyAll";
    #endregion

    #region Appsflyer事件

    /// <summary>
    /// Unlike the other names here, its value carries no prefix.
    /// </summary>
    public static string Yodo1Appsflyer_TutorialComplete = "TutorialComplete";
    #endregion

    #region GooglePlayPublicKey

    public static string GooglePlayPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    #endregion


    /// <summary>
    /// Reused by every CustomEvent call that has data: it is cleared, refilled with string values
    /// and sent. After a call it still holds that call's values until the next one clears it.
    /// </summary>
    private static Dictionary<string, string> events = new Dictionary<string, string>();
    private static Dictionary<string, object> tempDic = new Dictionary<string, object>();
    /// <summary>
    /// 自定义事件 eventData填null
    /// </summary>
    /// <param name="customEventName"></param>
    /// <param name="eventData"></param>
    public static void CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
    {
        // Without data the name is sent with a null payload, and no AD_ALL mirroring happens.
        if (eventData == null)
        {
            Yodo1U3dAnalytics.customEvent(customEventName, null);
        }
        else
        {
            events.Clear();
            Dictionary<string, string> value = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> item in eventData)
            {
                // Values are converted with ToString, so a number 3 is sent as "3"; a null value
                // throws here.
                events.Add(item.Key, item.Value.ToString());

                if (customEventName.Equals(Yodo1Analytics_AD))
                {
                    //一个广告分类事件只计算click show success success/show
                    if (item.Value.Equals("CLICK") || item.Value.Equals("SHOW") || item.Value.Equals("SUCCESS"))
                    {
                        // Example: eventData {"VideoRevive": "CLICK"} under Yodo1Analytics_AD
                        // sends Yodo1Analytics_AD_ALL with {"CLICK": "1"} at once, then
                        // Yodo1Analytics_AD with {"VideoRevive": "CLICK"} after the loop. The
                        // match uses object.Equals, so only string values equal to those texts
                        // count, one aggregate event per matching entry.
                        value.Clear();
                        value.Add(item.Value.ToString(), "1");
                        Yodo1U3dAnalytics.customEvent(Yodo1Analytics_AD_ALL, value);
                    }
                }
            }

            Yodo1U3dAnalytics.customEvent(customEventName, events);
        }
    }


    /// <summary>
    /// unity自定义事件 注意该接口一定注意使用环境
    /// </summary>
    /// <param name="customEventName"></param>
    /// <param name="eventData"></param>
    public static void UnityCustomEvent(string customEventName, IDictionary<string, object> eventData = null)
    {
        // Goes straight to Unity Analytics with the original object values, skipping the string
        // conversion and the AD_ALL mirroring done by CustomEvent.
        Analytics.CustomEvent(customEventName, eventData);
    }

    public static void onceCustomEvent(string customEventName, IDictionary<string, object> eventData = null)
    {
    }

    /// <summary>
    /// 内购校验
    /// </summary>
    /// <param name="purchaseData"></param>
    public static void validateInAppPurchase_GooglePlay(string publicKey,
                                           string signature,
                                           string purchaseData,
                                           string price,
                                           string currency)
    {
        // Passes the receipt fields through unchanged and in the same order; any checking happens
        // in the SDK.
        Yodo1U3dAnalytics.validateInAppPurchase_GooglePlay(publicKey,
                                                            signature,
                                                            purchaseData,
                                                            price,
                                                            currency);
    }

    /// <summary>
    /// 验证内购
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="price"></param>
    /// <param name="currency"></param>
    /// <param name="transactionId"></param>
    public static void validateInAppPurchase_Apple(string productId,
                                                string price,
                                                string currency,
                                                string transactionId)
    {
        // Forwards the Apple purchase details unchanged to the SDK.
        Yodo1U3dAnalytics.validateInAppPurchase_Apple(productId,
                                                        price,
                                                        currency,
                                                        transactionId);
    }

    /// <summary>
    /// appsfyler事件
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="value"></param>
    public static void customEventAppsflyer(string eventId,
                                          Dictionary<string, string> value = null)
    {
        // Sends on every call, with no once-only bookkeeping, unlike onceCustomEventAppsflyer
        // below.
        Yodo1U3dAnalytics.customEventAppsflyer(eventId, value);
    }
    /// <summary>
    /// appsfyler事件 单次
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="value"></param>
    public static void onceCustomEventAppsflyer(string eventId,
                                          Dictionary<string, string> value = null)
    {
        // The event id itself is the PlayerPrefs key. GetInt gives 0 for a missing key, so the
        // first call sends and stores 1, and later calls send nothing until that key is deleted.
        // Any other PlayerPrefs entry with the same name would share this flag.
        if (PlayerPrefs.GetInt(eventId) == 0)
        {
            Yodo1U3dAnalytics.customEventAppsflyer(eventId, value);
            PlayerPrefs.SetInt(eventId, 1);
        }

    }

}
