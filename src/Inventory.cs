using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Yodo1JSON;
using UnityEngine;
using UnityEngine.Purchasing;

public class Inventory : IStoreListener
{
	private IStoreController storeController;
	private IExtensionProvider storeExtensionsProvider;

	public InventoryItem Version;
	public int PreviousVersion;
	private ProductCatalog UnityProductCatologue;
	

	public InventoryItem TotalDistanceReached;
	public InventoryItem LastLevelRank;

	public InventoryItem GoldCheckpointsTotal;
	public InventoryItem CurrentGoldCheckpointsInARow;
	public InventoryItem BestGoldCheckpointsInARow;

	public InventoryItem GamesTotalWhenReachedLastCheckpoint;
	public InventoryItem CheckpointsInCurrentWorld;

	public InventoryItem Games;
	public InventoryItem Coins;
	public InventoryItem SelectedCharacter;
	public InventoryItem CharacterUnlockCount;
	public InventoryItem LastGotRepeatAtUnlockCount;
	public InventoryItem RandomValueForNextCharacterUnlock;
	public InventoryItem DeathByCarCount;
	public InventoryItem DisableShadows;
	public InventoryItem RemindersEnabled;

	public InventoryItem SelectedLegs;
	public InventoryItem SelectedBody;
	public InventoryItem SelectedHead;
	public InventoryItem SelectedBadge;

	public InventoryItem MusicVolume;
	public InventoryItem SFXVolume;

	public InventoryItem SelectedWorldType;

	public InventoryItem CurrentLanguage;
	public InventoryItem BeFemale;

	public SavedDate StartedPlayingAtTime;

	public InventoryItem HasSeenModeSelectButton;

	public SavedDate TimeOfLastAdWatch;
	public SavedDate TimeOfLastRevive;
	public InventoryItem RevivesUsed;
	public InventoryItem ReviveOptionShowCount;
	public InventoryItem LastShowedReviveOptionAtGameCount;

	public InventoryItem AdsWatched;
	public InventoryItem WatchAdSeenCountSinceAvailable;
	public SavedDate TimeOfLastInterstitial;

	public SavedDate TimeOfLastPurchase;

	public SavedDate TimeOfNextFreeGift;
	public InventoryItem GiftsOpened;

	public InventoryItem FreeGiftSeenCountSinceAvaiable;
	public InventoryItem CoinsToAwardNextGift;

	public SavedDate TimeOfNextHolidayGift;
	public InventoryItem HolidayGiftsOpened;

	public InventoryItem BadgeCount;
	public InventoryItem HasRegisteredForNotifications;
	public InventoryItem WinAPrizeSeenCountSinceAvaiable;
	public InventoryItem WinAPrizePurchaseCount;
	public InventoryItem GamesSinceShowedUploadCanvas;

	public SavedDate CostumeUpsellLastViewedAtTime;

	public InventoryItem MoneybagsOwned;
	public InventoryItem HolidayUnlocked;

    public InventoryItem Yodo1HolidayUnlocked;
    public InventoryItem Yodo1HolidayGiftsOpened;
    public SavedDate Yodo1TimeOfNextHolidayGift;

	public InventoryItem HasTriedSignIn;

	public Dictionary<string, InventoryItem> inventoryItems = new Dictionary<string, InventoryItem>();
	public Dictionary<string, InventoryItem> premiumItems = new Dictionary<string, InventoryItem>();
	public Dictionary<string, SavedDate> savedDates = new Dictionary<string, SavedDate>();
	public Dictionary<string, SavedString> savedStrings = new Dictionary<string, SavedString>();
	private string[] __sortedKeys;

	private int numSaveValuesRemembered;
	private int numSaveStringsRemembered;
	private int numSaveDatesRemembered;

    public static int currentGenerationId = 1;

	Inventory()
	{
		MoneybagsOwned = GetItem("character.moneybags");

		foreach(FieldInfo finfo in typeof(Inventory).GetFields())
		{
			if(finfo.FieldType.Equals(typeof(InventoryItem)))
			{
				if(finfo.GetValue(this) == null)
				{
					finfo.SetValue(this, GetItem(finfo.Name));
				}
			}

			if(finfo.FieldType.Equals(typeof(SavedDate)))
			{
				finfo.SetValue(this, GetDate(finfo.Name));
			}
		}

		CoinsToAwardNextGift.defaultValue = 100;
		MusicVolume.defaultValue = 100;
		SFXVolume.defaultValue = 100;

		RandomValueForNextCharacterUnlock.defaultValue = -1;

		CurrentLanguage.defaultValue = -1;
		TotalDistanceReached.isProceduralValue = true;

		DisableShadows.defaultValue = 1;

		PreviousVersion = Version.Value;
		if(Game.IsDemo)
		{
			PlayerPrefs.DeleteAll();
		}

		Reload();
	}

	public InventoryItem DistanceReached
	{
		get
		{
			return World.Instance.DistanceReached;
		}
	}

	public InventoryItem BestScore
	{
		get
		{
			return World.Instance.BestScore;
		}
	}

	public InventoryItem BestScoreWithoutRevive
	{
		get
		{
			return World.Instance.BestScoreWithoutRevive;
		}
	}

	public InventoryItem CostumeUpsellNextCheckpoint
	{
		get
		{
			return World.Instance.CostumeUpsellNextCheckpoint;
		}
	}
	
	
	public string[] sortedInventoryItems
	{
		get
		{	
			if(__sortedKeys == null || __sortedKeys.Length != inventoryItems.Count)
			{
				__sortedKeys = new string[inventoryItems.Count];
				inventoryItems.Keys.CopyTo(__sortedKeys,0);
				Array.Sort(__sortedKeys);
			}
			return __sortedKeys;
		}
	}
	
	public string GenerateLetter(System.Random rand)
	{
		return Convert.ToChar(65 + rand.Next(26)).ToString();
	}
	
	public string GenerateNumber(System.Random rand)
	{
		return rand.Next(10).ToString();
	}

	private long idIsBasedOffDate;
	private string m_userID;
	public string UserID 
	{
		get
		{
			long ticks = StartedPlayingAtTime.Value.Ticks;
			if(Utils.IsNullOrEmpty(m_userID) 
			   || idIsBasedOffDate != ticks)
			{
				idIsBasedOffDate = ticks;
				m_userID = string.Empty;
				System.Random rand = new System.Random((int)ticks);
				m_userID += GenerateLetter(rand);
				m_userID += GenerateNumber(rand);
				m_userID += GenerateLetter(rand);
				m_userID += GenerateNumber(rand);
				m_userID += GenerateLetter(rand);
				m_userID += GenerateNumber(rand);
				m_userID += GenerateLetter(rand);
				m_userID += GenerateNumber(rand);
			}
			return m_userID;
		}
	}
	
	public InventoryItem GetItem(string name, int defaultValue = 0)
	{
		if(string.IsNullOrEmpty(name))
		{
			return null;
		}

		if(!inventoryItems.ContainsKey(name))
		{
			inventoryItems.Add(name, new InventoryItem{name=name, defaultValue = defaultValue});
		}

		return inventoryItems[name];
	}
	
	public SavedDate GetDate(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			return null;
		}

		if(!savedDates.ContainsKey(name))
		{
			savedDates.Add(name, new SavedDate{name=name});
		}
		
		return savedDates[name];
	}
	
	public SavedString GetString(string name, string defaultValue="")
	{
		if(string.IsNullOrEmpty(name))
		{
			return null;
		}

		if(!savedStrings.ContainsKey(name))
		{
			savedStrings.Add(name, new SavedString{name=name, defaultValue = defaultValue});
		}
		
		return savedStrings[name];
	}


	#region IAP stuff

	public void InitPurchasing()
	{
#if !UNITY_WEBGL
		if(!Application.isPlaying) return;

		var module = StandardPurchasingModule.Instance();
		UnityProductCatologue = ProductCatalog.LoadDefaultCatalog();
		var builder = ConfigurationBuilder.Instance(module);

		if(UnityProductCatologue != null)
		{
			IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, UnityProductCatologue);
		}

		foreach(CharacterProperties cprops in GlobalReferences.Instance.characters)
		{
			if(!cprops.unlockedByDefault)
			{
				if(Utils.IsNotNullOrEmpty(cprops.premiumProductName))
				{
					string packName = cprops.premiumProductName;
					if(!packName.StartsWith("unlock.") && !premiumItems.ContainsKey(cprops.premiumProductName))
					{
						premiumItems[packName] = GetItem(cprops.premiumProductName);

                        builder.AddProduct(packName, ProductType.NonConsumable, new IDs {
                            { "steppypants." + packName, AppleAppStore.Name },
                            { "steppypants." + packName, GooglePlay.Name }
                        });
					}
				}
				else
				{
					for(int c = 1; c < cprops.lockedCombinationProductNames.Length; c++)
					{
						string name = cprops.lockedCombinationProductNames[c];

                        builder.AddProduct(name, ProductType.NonConsumable, new IDs {
                            { "steppypants." + name, AppleAppStore.Name },
                            { "steppypants." + name, GooglePlay.Name }
                        });
					}
				}
			}
		}

			
		foreach(ConsumableProperties consumable in GlobalReferences.Instance.consumables)
		{
			if(Utils.IsNotNullOrEmpty(consumable.productID))
			{
                builder.AddProduct(consumable.productID, ProductType.Consumable, new IDs {
                    { consumable.productID, AppleAppStore.Name },
                    { consumable.productID, GooglePlay.Name }
                });
			}
		}
		
		foreach(ConsumableProperties nonConsumable in GlobalReferences.Instance.nonConsumables)
		{
			if(Utils.IsNotNullOrEmpty(nonConsumable.productID))
			{
                builder.AddProduct(nonConsumable.productID, ProductType.NonConsumable, new IDs {
                    { nonConsumable.productID, AppleAppStore.Name },
                    { nonConsumable.productID, GooglePlay.Name }
                });
			}
		}

		UnityPurchasing.Initialize(this, builder);
#endif
	}

	public static Inventory Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new Inventory();
			}
			return _instance;
		}
	}
	static Inventory _instance;
	
	public void Save()
	{
		foreach(KeyValuePair<string, InventoryItem> kvItem in inventoryItems)
		{
			kvItem.Value.Save();
		}

		foreach(KeyValuePair<string, SavedDate> kvDate in savedDates)
		{
			kvDate.Value.Save();
		}

		foreach(KeyValuePair<string, SavedString> kvString in savedStrings)
		{
			kvString.Value.Save();
		}
	}
	
	public void Reload()
	{
        currentGenerationId++;

		Version.Value = Game.CurrentBuildVersion;

		if(!StartedPlayingAtTime.HasBeenSet)
		{
			StartedPlayingAtTime.SetToNow();
		}

		if(RandomValueForNextCharacterUnlock.Value < 0)
		{
			RandomValueForNextCharacterUnlock.Value = UnityEngine.Random.Range(0, int.MaxValue);
		}

		if(GamesTotalWhenReachedLastCheckpoint.Value == 0)
		{
			GamesTotalWhenReachedLastCheckpoint.Value = Games.Value;
		}
	}
	
	public static void DeleteAll()
	{
		if(!Game.Instance.HasPlayerDied 
		&& BiPed.Instance != null)
		{
			BiPed.Instance.FallOver(BiPed.DeathType.Stretch);
		}

		PlayerPrefs.DeleteAll();

		if(_instance != null)
		{
			_instance.Reload();
		}

		// Unless we do this, the counter will continue
		// from where HidingCanvas left us off...
		if(Application.isPlaying)
		{
			Game.Instance.ReloadScene();
		}
	}

	static StringBuilder tempStringBuilder = new StringBuilder(16384);

	System.Action processPurchaseCallback;
	public void PurchaseProduct(Product product, System.Action successCallback = null)
	{
#if !UNITY_WEBGL
		if(product != null)
		{
            isPerformingPurchase = true;
			processPurchaseCallback = successCallback;
			purchaseStartedAtTime = Game.unscaledTime;
            storeController.InitiatePurchase(product);
		}  
#endif
	}

	public void OnInitializeFailed(InitializationFailureReason reason)
	{
	}	

	public bool isRestoringPurchases
	{
		get; private set;
	}
	public bool isPerformingPurchase
	{
		get; private set;
	}
	public bool canInteractWithPurchaseUI
	{
		get
		{
			float uiWaitTime = 0.5f;
			// purchaseStartedAtTime is set as soon as we start an IAP action.
			if(Game.unscaledTime < purchaseStartedAtTime + uiWaitTime)
			{
				return false;
			}

			// While the IAP action is still under way, have some extra failsafe stuff
			// in case a delegate fails to call us back (seen on physical device in certain scenarios).
			if(isRestoringPurchases || isPerformingPurchase)
			{
				if(Game.unscaledTime < purchaseStartedAtTime + 40f)
				{
					return false;
				}
			}

			return true;
		}
	}

	public float purchaseStartedAtTime = -10f;
    
	public void RestorePurchases()
	{
		if(storeExtensionsProvider != null
		&& !isRestoringPurchases)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = storeExtensionsProvider.GetExtension<IAppleExtensions>();

				isRestoringPurchases = true;
				purchaseStartedAtTime = Game.unscaledTime;
				apple.RestoreTransactions((result) => {
					// Beware that this can be called back multiple times. 
					// Actually, it never ends. If you redo a restore, you might see similar messages again.
					
					// Also, result is always true on device right now. So we can't check success/failure.
					
					
					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					
					if (result == false)
					{
						Yodo1U3dUtils.ShowAlert(Strings.RestorePurchases.Translation, Strings.RestorePurchasesFailed.Translation,
							Strings.Ok.Translation, string.Empty, string.Empty, null, null);
					} else
					{
						Yodo1U3dUtils.ShowAlert(Strings.RestorePurchases.Translation, Strings.RestorePurchasesComplete.Translation,
							Strings.Ok.Translation, string.Empty, string.Empty, null, null);
					}

					isRestoringPurchases = false;
				});
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string productName = args.purchasedProduct.definition.id;
		Debug.Log("ProcessPurchase purchasedProduct : " + productName);

		InventoryItem itemValue = null;

		if(premiumItems.TryGetValue(productName, out itemValue))
		{
			if(!itemValue.Bool)
			{
				itemValue.Bool = true;
				if(productName == "character.moneybags")
				{
					Crack crack = Ground.MainPlayerInstance.ClosestCrackAfterPosition(-0.01f);
					for(int c = 7; crack != null && c > 0; crack = crack.nextCrack, c--)
					{
						if(!crack.isSpeedupCrack)
						{
							if(Utils.Mod(c, 2) == 0)
							{
								crack.isCoinBag = true;
								crack.hasCoin = true;
							}
						}
					} 
				}

				if (productName.StartsWith("packs.onesie"))
				{
					OnesieUpsell.PurchaseMade();
				}
			}
		}else if(productName.StartsWith("character."))
		{
			foreach(CharacterProperties cprops in GlobalReferences.Instance.characters)
			{
				if(productName.StartsWith(cprops.baseProductName))
				{
					for(int c = 1; c < cprops.lockedCombinationProductNames.Length; c++)
					{
						if(productName == cprops.lockedCombinationProductNames[c])
						{
							for(int bit = 0; bit < 3; bit++)
							{
								if((c & (1 << bit)) != 0)
								{
									CharacterSliceProperties slice = cprops.GetPropertiesForSliceType(((CharacterSlice.Type)bit));
									slice.unlockedValue.Value = -1;
								}
							}
							break;
						}
					}
				}
			}
		}
		else if(productName.StartsWith("currency.coinpack"))
		{
			Instance.Coins.Value += 500;
		}
		else if(productName.StartsWith("steppypants.cny.presents"))
		{
            Debug.Log("ProcessPurchase cny.presents ");
            if (Game.Instance.yodo1Control.isAfterChineseNewYear())
			{
				string baseName = "character.godofwealth";
				
				foreach(CharacterProperties cprops in GlobalReferences.Instance.characters)
				{
					if(baseName.StartsWith(cprops.baseProductName))
					{
						for(int c = 1; c < cprops.lockedCombinationProductNames.Length; c++)
						{
							if(baseName == cprops.lockedCombinationProductNames[c])
							{
								for(int bit = 0; bit < 3; bit++)
								{
									if((c & (1 << bit)) != 0)
									{
										CharacterSliceProperties slice = cprops.GetPropertiesForSliceType(((CharacterSlice.Type)bit));
										slice.unlockedValue.Value = -1;
									}
								}
								break;
							}
						}
					}
				}
			}
			else
			{
				Instance.Yodo1HolidayUnlocked.Bool = true;
			}
		}
		else if(processPurchaseCallback != null)
		{
			processPurchaseCallback();
			processPurchaseCallback = null;
		}

		Game.Instance.thisGame.purchaseSuccessful = true;
		TimeOfLastPurchase.SetToNow();
		TimeOfLastPurchase.Save();

        if (isPerformingPurchase)
        {
            ValidateInAppPurchase(args);
        }

		isPerformingPurchase = false;

		return PurchaseProcessingResult.Complete;
	}

    private void ValidateInAppPurchase(PurchaseEventArgs args)
	{
        Debug.Log("receipt : " + args.purchasedProduct.receipt);
		Dictionary<string, object> receiptJson = (Dictionary<string, object>)Yodo1JSON.JSONObject.Deserialize(args.purchasedProduct.receipt);
       
		if(receiptJson == null){
     
			return;
		}

        string platform = string.Empty;
		string transactionID = string.Empty;
		string payload = string.Empty;
        if (receiptJson.ContainsKey("Store"))
        {
            platform = receiptJson["Store"].ToString();
        }
        if (receiptJson.ContainsKey("TransactionID"))
        {
            transactionID = receiptJson["TransactionID"].ToString();
        }

		if (receiptJson.ContainsKey("Payload"))
		{
			payload = receiptJson["Payload"].ToString();
		}

		if (Utils.IsNullOrEmpty(payload))
		{
			Debug.Log("Payload is null !");
			return;
		}
        Debug.Log("platform : " + platform + " transactionID : " + transactionID + " payload : " + payload);

        Dictionary<string, object> payloadJson = (Dictionary<string, object>)Yodo1JSON.JSONObject.Deserialize(payload);
        if (payloadJson == null)
        {
            return;
        }

		string josnData = string.Empty;
		string signature = string.Empty;
		if (payloadJson.ContainsKey("json"))
		{
            josnData = payloadJson["json"].ToString();
			if(Utils.IsNullOrEmpty(josnData))
			{
				Debug.Log("josnData is null !");
				return;
			}
		}

        if (payloadJson.ContainsKey("signature"))
		{
			signature = payloadJson["signature"].ToString();
			if(Utils.IsNullOrEmpty(signature))
			{
				Debug.Log("signature is null !");
				return;
			}
		}

		Debug.Log("josnData :" + josnData + " signature : " + signature);
        Yodo1CurrentAnalytics.validateInAppPurchase_GooglePlay(Yodo1CurrentAnalytics.GooglePlayPublicKey, signature, josnData, 
                                                               args.purchasedProduct.metadata.localizedPrice.ToString(),
                                                               args.purchasedProduct.metadata.isoCurrencyCode);
	}


	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
	{
        isPerformingPurchase = false;
	}

	
	public string CurrencyCode 
	{ 
		get; private set; 
	}

	bool m_pricesForSetsAreLowered;

	public void OnInitialized (IStoreController controller, IExtensionProvider provider)
	{
		storeController = controller;
		storeExtensionsProvider = provider;

		m_pricesForSetsAreLowered = false;
		CurrencyCode = string.Empty;

		for(int c = 0; c < CharacterProperties.NumCharacters; c++)
		{
			CharacterProperties cprops = CharacterProperties.GetCharacterProperties(c);

			Product prod = cprops.GetPurchaseProductForLockedCombination(7);
			if((prod != null) && Utils.IsNullOrEmpty(CurrencyCode))
			{
				CurrencyCode = prod.metadata.isoCurrencyCode;
			}

			if(Utils.IsNullOrEmpty(cprops.premiumProductName)
			&& !cprops.unlockedByDefault)
			{
				if(cprops.ComboIsCheaperThanSinglePrice(7))
				{
					m_pricesForSetsAreLowered = true;
				}
				break;
			}

		}
	}

	public bool IsLimitedOfferRunning
	{
		get
		{
			if(DebugOptions.Force_LimitedOfferIsRunning)
			{
				return true;
			}
			else
			{
				DateTime start = new DateTime(2018, 2, 14, 0, 0, 0, DateTimeKind.Utc);
				DateTime end = new DateTime(2018, 3, 2, 0, 0, 0, DateTimeKind.Utc);
				DateTime now = System.DateTime.UtcNow;

				return (now > start && now <= end) && m_pricesForSetsAreLowered;
			}
		}
	}

	public bool IsChineseStore
	{
		get
		{
			return string.Equals(CurrencyCode, "CNY", StringComparison.OrdinalIgnoreCase);
		}
	}

	public static bool CanOpenNextFreeGift
	{
		get
		{
			SavedDate nextTime = Instance.TimeOfNextFreeGift;
			if(nextTime.HasBeenSet)
			{
				TimeSpan remainder = nextTime.TimeUntil;
				if(remainder.TotalHours > 7)
				{
					nextTime.TimeUntil = TimeSpan.FromHours(7);
				}
				return remainder.TotalMilliseconds < 0;
			}
			else
			{
				return true;
			}
		}
	}

	#endregion

	#region Misc static helper stuff

	public static InventoryItem GetSelectionValueForSliceType(int type)
	{
		switch((CharacterSlice.Type)type)
		{
			case CharacterSlice.Type.Legs:
			{
				return Instance.SelectedLegs;
			}
			case CharacterSlice.Type.Head:
			{
				return Instance.SelectedHead;
			}
			case CharacterSlice.Type.Body:
			{
				return Instance.SelectedBody;
			}
		}
		return null;
	}
	
	#endregion
   

	public static Product GetProduct(string productName)
	{
#if !UNITY_WEBGL
		if(Instance != null && Instance.storeController != null)
		{
			return Instance.storeController.products.WithID(productName);
		}
#endif
        return null;
	}

	public static void Update()
    {
    }
}
