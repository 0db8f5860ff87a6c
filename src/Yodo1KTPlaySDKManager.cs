/*
 * Adds a KTPlay button to the world-select menu and connects the game to the KTPlay SDK on Android
 * and iOS. Start builds the button and registers SDK callbacks. Those callbacks mute game sound
 * while the KTPlay view is open, log in with the device ID once the service becomes available,
 * grant coin, badge and purchase rewards, and route deep links into game menus.
 * StartDeepLinkNotification stores a one-shot callback and shows the launch interstitial. DeepLink
 * later runs that callback and sets isDeepLink, which releases the waiting coroutine. Most public
 * calls check KTPlayEnable and the platform before touching the SDK.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System;
using System.Collections.Generic;

public class Yodo1KTPlaySDKManager: MonoBehaviour
{
	/// <summary>
	/// AddReward matches reward typeIds with Contains in this order: coin, then badge, then the IAP
	/// prefix, and the first match wins.
	/// </summary>
	const string REWARD_TYPEID_COIN = "coin";
    const string REWARD_TYPEID_IAP = "steppypants";
    const string REWARD_TYPEID_BADGE = "badge";
	
	/// <summary>
	/// Trigger identifier passed to ShowInterstitialNotification when the deep-link flow starts.
	/// </summary>
	const string TRIGGER_POINT_LAUNCH = "gamestart";

	/// <summary>
	/// DeepLink acts only on these four schemes; any other leaves isDeepLink false.
	/// </summary>
	const string DEEP_LINK_STORE = "go_store";
	const string DEEP_LINK_MAP = "go_map";
    const string DEEP_LINK_GACHA = "go_gacha";
    const string DEEP_LINK_CHINESENEWYEAR = "go_chinesenewyear";

	/// <summary>
	/// DeepLink sets this, and DeepLinkLogic, which runs right after, reads and then clears it.
	/// </summary>
	private string linkScheme;
	/// <summary>
	/// KT_DeepLink polls this each frame; it becomes true only when a recognised deep link arrives.
	/// </summary>
	private bool isDeepLink;
	/// <summary>
	/// One-shot action from StartDeepLinkNotification, cleared after DeepLink invokes it.
	/// </summary>
	private UnityAction callback;
	public GameObject ktplayObj;

	void Awake()
	{
		linkScheme = null;
		isDeepLink = false;
		callback = null;
	}

	void Start()
	{
		ktplayObj = Instantiate(Resources.Load<GameObject>("Yodo1/KTPlayButton"));
		ktplayObj.transform.parent = Game.Instance.rootTransform.Find("WorldSelectMenu/WorldSelectCanvas/CanvasSafeArea/TopOffset");
		// Local position, rotation and scale are set after parenting, so they are relative to the
		// TopOffset node.
		ktplayObj.transform.localPosition = new Vector3(-8.5f, 5.5f, 0.0f);
		ktplayObj.transform.localRotation = Quaternion.identity;
		ktplayObj.transform.localScale = Vector3.one;
		ktplayObj.GetComponent<MeshButton>().onClick.AddListener(() => 
		{
			showKTPlay();
		});
		updateKTPlayButon();

		// SDK callbacks are registered only on mobile players; on other platforms the button still
		// exists but nothing reports back.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			KTPlay.SetViewDidAppearDelegate(ViewDidAppearDelegate);
			KTPlay.SetViewDidDisappearDelegate(ViewDidDisappearDelegate);
			KTPlay.SetDidDispatchRewardsDelegate(DidDispatchRewardsDelegate);
			KTPlay.SetAvailabilityChangedDelegate(AvailabilityChangedDelegate);
			KTPlay.SetDeepLinkDelegate(DeepLinkDelegate);
			KTPlay.SetSoundStartDelegate(SoundStartDelegate);
			KTPlay.SetSoundStopDelegate(SoundStopDelegate);
		}
	}

	
	public void updateKTPlayButon()
	{
		// Does nothing before Start has created the button.
		if (ktplayObj == null) {
			return;
		}
		if (KTPlayEnable()) {
			ktplayObj.SetActive (true);
		} else {
			ktplayObj.SetActive (false);
		}
	}

	/// <summary>
	/// While the KTPlay view is on screen the main buttons mute game sound;
	/// ViewDidDisappearDelegate turns muting off again.
	/// </summary>
	void ViewDidAppearDelegate()
	{
		Game.Instance.mainButtons.shouldMuteSoundForAd = true;
	}

	void ViewDidDisappearDelegate()
	{
		Game.Instance.mainButtons.shouldMuteSoundForAd = false;
	}

	public void showKTPlay()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Opens the view only when it is enabled, logged in and not already showing, so
			// repeated clicks don't stack views; the click analytics event is sent only when the
			// view actually opens.
			if (KTPlayEnable() && KTAccountManager.isLoggedIn() && !KTPlay.IsShowing())
			{
				Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_KTPlay_Button, new Dictionary<string, object>(){{ "CLICK", 1 }});
				KTPlay.Show();
			}
		}
	}

	public bool KTPlayEnable()
	{
		// Both the game's own flag and the SDK's state must be true; the SDK state is logged on
		// every call.
		bool isEnable = Game.Instance.yodo1Control.isShowKTPlay;
		bool isKTEnable = KTPlay.IsEnabled ();
		Debug.Log(string.Format("KTPlay enable KTPlay.isEnabled{0}", isKTEnable));
		return isEnable && isKTEnable;
	}

	public void LoginWithGameUser()
	{
		// The device ID is used as the game user ID; the login callback only logs success or the
		// error code and description.
		String gameUserId = Yodo1U3dUtils.getDeviceId();
		Debug.Log("KTPlay LoginWithGameUser gameUserId:" + gameUserId);


		KTAccountManager.LoginWithGameUser(gameUserId, (user, error) =>
			{
				if(user != null){
					Debug.Log("KTPlay LoginWithGameUser success, userId:" + user.userId);
				}
				if (error != null)
				{	
					Debug.Log (string.Format ("KTPlay LoginWithGameUser code={0}, description={1}", error.code, error.description));
				}
			}
		);
	}


	void AvailabilityChangedDelegate(bool isEnbled)
	{
		Debug.Log("[------KTPlay Unity------] SetAvailabilityChangedDelegate, isEnbled = " + isEnbled);

		// Login waits until the service reports itself available and is skipped if an account is
		// already logged in.
		if (isEnbled && !KTAccountManager.isLoggedIn ()) {
			LoginWithGameUser ();
		}
	}

	void DidDispatchRewardsDelegate(KTPlayReward rewards)
	{
		int count = rewards.items.Count;
		Debug.Log("[------KTPlay Unity------] SetDidDispatchRewardsDelegate, count = " + count);

		// Each item is cast to KTPlayRewardsItem and granted on its own through AddReward.
		for (int i = 0; i < count; i++)
		{
			KTPlayRewardsItem reward = (KTPlayRewardsItem)rewards.items[i];
			AddReward (reward);
		}
	}

	void AddReward(KTPlayRewardsItem reward)
	{
		Debug.Log("KTPlay OnDispatchRewoards  callback, DispatchRewoards  = " + reward.name + ", TypeId = " + reward.typeId + ", Value = " + reward.value);
        string typeId = reward.typeId.ToString();

		if (typeId.Contains(REWARD_TYPEID_COIN))
        {
            // If the value does not parse, TryParse leaves v at 0 and zero coins are added.
            int v = 0;
            int.TryParse(reward.value.ToString(),out v);
			Game.Instance.AddCollectedCoins(v, new Vector3(-1000, 0, 0), Quaternion.identity, Coin.Destination.CoinCounter_MainMenu, 1, 0.05f, false, false);
        }
		else if(typeId.Contains(REWARD_TYPEID_BADGE))
        {
            int _allBadgeNum = CharacterBadgeProperty.Instance.badges.Length;
            // Strips the "badge." prefix, so "badge.X" gives "X". That name must equal a badge's
            // name to set inventory item "badge.X" to true; unknown names grant nothing.
            string _badgeName = typeId.Substring("badge.".Length);
            for (int i = 0; i < _allBadgeNum; ++i)
            {
                if (_badgeName.Equals(CharacterBadgeProperty.Instance.badges[i].name))
                {
                    Inventory.Instance.GetItem("badge." + _badgeName, 0).Bool = true;
                    break;
                }
            }
        }
		else if(typeId.Contains(REWARD_TYPEID_IAP))
		{
			
			// The remainder after the IAP prefix is looked up first as a premium item, then as a
			// character slice combination.
			string remainderTypeID = typeId.Substring("steppypants.".Length);

			InventoryItem premiumItem = null;
			if (Inventory.Instance.premiumItems.TryGetValue(remainderTypeID, out premiumItem))
			{
				// Already-owned premium items are skipped, so a duplicate reward has no effect.
				if (!(premiumItem.Bool))
				{
					premiumItem.Bool = true;
					
					if (remainderTypeID == GlobalReferences.Instance.moneyBagsCharacter.baseProductName)
					{
						// Granting the money-bags character also seeds the track ahead. Starting
						// at the first crack after position -0.01, endCount runs from 6 down to 0,
						// so at most seven cracks are visited. Those where Utils.Mod(endCount, 2)
						// is 0 (counts 6, 4, 2, 0) and that are not speedup cracks become coin
						// bags.
						Crack firstCrack = Ground.MainPlayerInstance.ClosestCrackAfterPosition(-0.01f);
						int endCount = 7;
						for (Crack crack = firstCrack; (crack != null) && --endCount >= 0; crack = crack.nextCrack)
						{
							if (!crack.isSpeedupCrack && Utils.Mod(endCount, 2) == 0)
							{
								crack.isCoinBag = true;
								crack.hasCoin = true;
							}
						}
					}
				}
			}
			else if (remainderTypeID.StartsWith("character."))
			{
				// Names not found in premiumItems count as character slice unlocks when they start
				// with "character.".
				foreach (CharacterProperties character in GlobalReferences.Instance.characters)
				{
					if (remainderTypeID.StartsWith(character.baseProductName))
					{
						// The index into lockedCombinationProductNames is a bitmask of slice
						// types; index 0 has no bits set and is skipped. For example, i = 5
						// (binary 101) unlocks slice types 0 and 2 by setting their unlockedValue
						// to -1.
						for (int i = 1; i < character.lockedCombinationProductNames.Length; ++i)
						{
							if (remainderTypeID == character.lockedCombinationProductNames[i])
							{
								for (int j = 0; j < (int)CharacterSlice.Type.Count; ++j)
								{
									if ((i & (1 << j)) != 0x00)
									{
										CharacterSliceProperties sliceProperties = character.GetPropertiesForSliceType((CharacterSlice.Type)j);
										sliceProperties.unlockedValue.Value = -1;
									}
								}

								// Stops at the first matching name for this character; the outer
								// loop still checks the remaining characters.
								break;
							}
						}
					}
				}
			}
		}
	}



	/// <summary>
	/// The sound start and stop callbacks only log.
	/// </summary>
	void SoundStartDelegate()
	{
		Debug.Log("[------KTPlay Unity------] SetSoundStartDelegate");
	}

	void SoundStopDelegate()
	{
		Debug.Log("[------KTPlay Unity------] SetSoundStopDelegate");
	}

	public void StartDeepLinkNotification(bool tutorialComplete,UnityAction call)
	{
		// Resets isDeepLink before starting the coroutine, so a link from an earlier call does not
		// end the new wait.
		isDeepLink = false;
		this.callback = call;
		StartCoroutine (KT_DeepLink(tutorialComplete));
	}

	IEnumerator KT_DeepLink(bool tutorialComplete)
	{
		// Before the tutorial is complete the coroutine ends at once, no interstitial is shown,
		// and the stored callback stays pending.
		if (tutorialComplete)
		{
			
			SetNotificationEnabled(true);
			ShowInterstitialNotification(TRIGGER_POINT_LAUNCH);
			// Waits one frame at a time until DeepLink sets isDeepLink; nothing runs after the
			// loop.
			while (!isDeepLink) {
				yield return 0;
			}
		}
	}

	public void SetNotificationEnabled(bool enable)
	{
		// This method and ShowInterstitialNotification do nothing unless KTPlay is enabled and the
		// game runs on Android or iOS.
		if (KTPlayEnable())
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Debug.Log("SetNotificationEnabled: " + enable);
				KTPlay.SetNotificationEnabled(enable);
			}
		}
	}

	public void ShowInterstitialNotification(String identifier)
	{
		if (KTPlayEnable())
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Debug.Log("KTPlay InterstitialNotification identifier "+identifier);
				Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_KTPlay_Push, new Dictionary<string, object>(){{ "SHOW", 1 }});
				KTPlay.ShowInterstitialNotification(identifier,InterstitialStateDelegate);
				
			}
		}
	}

	private void InterstitialStateDelegate(String interstitialID, KTPlay.KTInterstialNotificationEvent interstialNotificationEvent)
	{
		Debug.Log("KTPlay InterstitialStateDelegate : " + interstitialID + " interstialNotificationEvent :" + interstialNotificationEvent.ToString());
		// Every event case only breaks, so the handler has no effect beyond the log line.
		switch (interstialNotificationEvent) 
		{
		case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationWillAppear:
			break;
		
		case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationDidCancel:
			
			break;
			
		case KTPlay.KTInterstialNotificationEvent.InterstitialNotificationDidFinish:
			
			break;
		default:
			break;
		}
	}

	void DeepLinkDelegate(String linkScheme)
	{
		Debug.Log("[------KTPlay Unity------] SetDeepLinkDelegate, linkScheme = " + linkScheme);

		DeepLink(linkScheme);
	}

	void DeepLink(string linkScheme)
	{
		Debug.Log("KTPlay callback,KTPlay DeepLink = " + linkScheme);
		// Stored in the field because DeepLinkLogic reads the scheme from there and then clears
		// it.
		this.linkScheme = linkScheme;
		if (linkScheme.Equals(DEEP_LINK_STORE) || linkScheme.Equals(DEEP_LINK_MAP) || linkScheme.Equals(DEEP_LINK_GACHA)) {
			DeepLinkLogic ();
			// The callback fires at most once per StartDeepLinkNotification and is then cleared,
			// so a later link cannot run it again.
			if (this.callback != null) {
				this.callback ();
				this.callback = null;
			}
			isDeepLink = true;
        }
        else if (linkScheme.Equals(DEEP_LINK_CHINESENEWYEAR)) {
			DeepLinkLogic ();
            if (this.callback != null)
            {
                this.callback();
                this.callback = null;
            } 
			isDeepLink = true;
        } else {
			// Unrecognised schemes skip DeepLinkLogic, so the field keeps that scheme and the
			// callback stays pending.
			isDeepLink = false;
		}
			
	}

	void DeepLinkLogic()
	{
		Debug.Log("KTPlay DeepLinkLogic Deeplink :" + linkScheme);
		// Each recognised scheme raises one game menu flag; the click analytics event is sent for
		// any non-null scheme.
		if (linkScheme != null) {
			Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_KTPlay_Push, new Dictionary<string, object>(){{ "CLICK", 1 }});
			if (linkScheme.Equals (DEEP_LINK_STORE)) {
				Game.Instance.IsInCharacterSelect = true;
			} else if (linkScheme.Equals (DEEP_LINK_MAP)) {
				Game.Instance.IsInWorldSelect = true;
			} else if (linkScheme.Equals (DEEP_LINK_GACHA)) {
				Game.Instance.IsInLauncherSelect = true;
			} else if (linkScheme.Equals (DEEP_LINK_CHINESENEWYEAR)) {
				Game.Instance.IsInHolidayMenu = true;
			}
		}

		// Clearing here means each stored scheme is handled only once.
		this.linkScheme = null;
	}

}
