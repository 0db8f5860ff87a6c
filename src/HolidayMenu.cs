/*
 * Runs a holiday gift calendar. Each opened gift is a bit in the saved Yodo1HolidayGiftsOpened
 * mask, and its button is hidden. Only the first unopened button can be opened, and only once the
 * next-gift time has passed or the purchase has unlocked everything. Opening a gift grants coins
 * or a launcher spin and sets the next gift for the following midnight. A coroutine counts down to
 * that time, then flashes the timer while a gift is ready. The purchase price point depends on how
 * many gifts remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class HolidayMenu : MonoBehaviour
{
  [UnityEngine.SerializeField]
  private FontRenderer TimeTillGiftDisplay;
  [UnityEngine.SerializeField]
  private FontRenderer TimeTillEventEnd;
  [System.Serializable]
  public enum GiftType
  {
    COIN,
    LAUNCHER
  }
  static HolidayMenu inst = null;
  public static HolidayMenu Instance
  {
    get
    {
      if (inst == null)
        inst = Game.Instance.holidayMenu;
      return HolidayMenu.inst;
    }
    set { inst = value; }
  }
  [UnityEngine.SerializeField]
  private List<GiftType> AllGifts;
  [UnityEngine.SerializeField]
  private List<MeshButton> AllGiftButtons;
  [UnityEngine.SerializeField]
  private List<string> IAPPricePoints;
  [UnityEngine.SerializeField]
  private GameObject PurchaseButton;
  [UnityEngine.SerializeField]
  private FontRenderer IAPPrice;
  [UnityEngine.SerializeField]
  private int HolidayUpsellFrequency;
  void DebugStart()
  {
    inst = this;
  }
  public Vector3 desiredCameraPosition;
  public Vector3 desiredPortraitCameraPosition;
  public Vector3 desiredCameraLookat;
  public Vector3 desiredPortraitCameraLookat;
  Coroutine GiftTimerCo = null;
  // Use this for initialization
  void Start()
  {
    Inventory inv = Inventory.Instance;
    // On the first run the next-gift time is set to now, so the first gift is ready at once.
    if (!inv.Yodo1TimeOfNextHolidayGift.HasBeenSet) // Fresh Load
    {
      inv.Yodo1TimeOfNextHolidayGift.SetToNow();
    }
    if (!Game.Instance.yodo1Control.isChineseNewYearActive())
      return;
    if (Game.Instance.yodo1Control.isAfterChineseNewYear())
      return;
    updateAllGiftButtons();
    DebugStart();
  }
  private void updateAllGiftButtons()
  {
    Inventory inv = Inventory.Instance;
    SetGiftsOpened(inv.Yodo1HolidayGiftsOpened);
    bool first = false;
    for (int i = 0; i < AllGiftButtons.Count; i++)
    {
      // Only the first visible button flashes and becomes interactable, and only when a gift is
      // ready; this method never turns interactable off.
      if (AllGiftButtons[i].gameObject.activeSelf && !first && IsReady())
      {
        first = true;
        AllGiftButtons[i].flashInvertColours = true;
        AllGiftButtons[i].interactable = true;
      }
      else
        AllGiftButtons[i].flashInvertColours = false;
    }
  }
  void OnEnable()
  {
    UpdateIAPItem();
    updateAllGiftButtons();
    GiftTimerCo = StartCoroutine(ProcessGiftTimer());
    if (!IsActive())
      TimeTillEventEnd.enabled = false;
    else if (Game.Instance.yodo1Control != null)
    {
      // The end date is parsed from the third data entry, and the whole days left are truncated
      // toward zero.
      System.DateTime SaleEnd = System.Convert.ToDateTime(Game.Instance.yodo1Control.chineseNewYearData[2]);
      System.TimeSpan Left = (SaleEnd - UnbiasedTime.Now);
      TimeTillEventEnd.numberToInsert = (int)Left.TotalDays;
    }
  }
  void OnDisable()
  {
    if (GiftTimerCo != null)
    {
      StopCoroutine(GiftTimerCo);
      GiftTimerCo = null;
    }
  }
  public bool IsActionable()
  {
    Inventory inv = Inventory.Instance;
    if (!Game.Instance.yodo1Control.isChineseNewYearActive())
      return false;
    if (Game.Instance.yodo1Control.isAfterChineseNewYear())
      return false;
    if (inv.Yodo1HolidayGiftsOpened == MaxItemValue())
      return false;
    if (IsUnlocked())
      return true;
    // When the menu is not unlocked, the upsell shows only on games that are a multiple of
    // HolidayUpsellFrequency. With a frequency of 3, that is games 0, 3, 6 and so on.
    if (IsActive() || (inv.Yodo1HolidayGiftsOpened > 0 && (UnbiasedTime.Now.Month == 1 || UnbiasedTime.Now.Month == 2)))
      return inv.Games % HolidayUpsellFrequency == 0;
    return false;
  }
  public bool IsReady()
  {
    return IsUnlocked() || Inventory.Instance.Yodo1TimeOfNextHolidayGift.HasBeenPassed;
  }
  public bool IsActive()
  {
    return (UnbiasedTime.Now.Month == 1 || UnbiasedTime.Now.Month == 2);
  }
  public bool IsUnlocked()
  {
    // Refreshes the purchase state first if no instance has been stored yet.
    if (inst == null)
      UpdateIAPItem();
    return Inventory.Instance.Yodo1HolidayUnlocked.Bool;
  }
  public void GiveGift(int index)
  {
    // When a gift is ready, this finds the first visible button and returns unless it is the
    // requested one, so gifts open strictly in order.
    for (int i = 0; i < AllGiftButtons.Count; i++)
    {
      if (AllGiftButtons[i].gameObject.activeSelf && IsReady())
      {
        if (i == index)
          break;
        else
          return;
      }
    }

    Inventory inv = Inventory.Instance;
    if (inv.Yodo1HolidayGiftsOpened == MaxItemValue())
      return;

    if (!IsReady())
      return;
    if (!Game.Instance.HasPlayerDied || !Game.Instance.HasPlayerStartedStepping)
    {
      BiPed.Instance.FallOver(BiPed.DeathType.MenuSwap);
		}
		
    switch (AllGifts[index])
    {
			case GiftType.COIN:
		Game.Instance.IsInGameplay = true;
		// Random.Range on integers excludes 15, so the coin reward is 50 to 140 in steps of 10.
		Game.Instance.mainButtons.deliveryTruck.overrideCoinAmount = UnityEngine.Random.Range(5, 15) * 10;
		Game.Instance.mainButtons.OpenFreeGift(true);
		break;
		case GiftType.LAUNCHER:
		// Gift indices 0, 2 and 4 map to launch indices 0, 1 and 2.
		if (index == 0 || index == 2 || index == 4)
        {
          Game.Instance.yodo1Control.CNYLaunchIndex = index / 2;
        }
        Game.Instance.launcherMachine.gameObject.SetActive(true);
        Game.Instance.IsInLauncherSelect = true;
        Game.Instance.launcherMachine.LaunchWithoutSpin();
        break;
    }

    Yodo1CurrentAnalytics.CustomEvent(
      Yodo1CurrentAnalytics.Yodo1Analytics_ChineseNewYear_FreeGift,
      new Dictionary<string, object>() { { "key" + (index + 1), 1} });

    inv.Yodo1HolidayGiftsOpened.Value |= 1 << index;
    AllGiftButtons[index].gameObject.SetActive(false);


    // Calculate the next midnight
    System.DateTime now = UnbiasedTime.Now;
    // Midnight today plus one day. For example, at 15:30 the next gift is due in 8h30m.
    System.DateTime NextMidnight = new System.DateTime(now.Year, now.Month, now.Day);
    inv.Yodo1TimeOfNextHolidayGift.TimeUntil = NextMidnight.AddDays(1) - now;
  }
  public void BuyAllItems()
  {
		  Product active = GetActiveIAP();
		  Inventory.Instance.PurchaseProduct(active, OnIAPSuccess);
  }
  private Product GetActiveIAP()
  {
    int index = 0;
    int totalItems = AllGifts.Count;
    int remainingItems = totalItems - GetNumberGiftsOpened(Inventory.Instance.Yodo1HolidayGiftsOpened);
    // With more than 3 gifts remaining, the first price point is used; otherwise the second. The
    // analytics label in OnIAPSuccess uses the same threshold.
    if (remainingItems > 3)
      index = 0;
    else
      index = 1;
    return Inventory.GetProduct(IAPPricePoints[index]);
  }
  void OnIAPSuccess()
  {
    Debug.Log("Successful Holiday IAP");
    string counterType = "cheap";
    if (AllGifts.Count - GetNumberGiftsOpened(Inventory.Instance.Yodo1HolidayGiftsOpened) > 3)
      counterType = "large";
    Yodo1CurrentAnalytics.CustomEvent(Yodo1CurrentAnalytics.Yodo1Analytics_ChineseNewYear_BuyAll, new Dictionary<string, object>() { { counterType, 1 } });
    Inventory.Instance.Yodo1HolidayUnlocked.Bool = true;
    updateAllGiftButtons();
    PurchaseButton.SetActive(false);
  }

  void UpdateIAPSuccess()
  {
    Debug.Log("Successful Holiday IAP");
    Inventory.Instance.Yodo1HolidayUnlocked.Bool = true;
    PurchaseButton.SetActive(false);
  }
  IEnumerator ProcessGiftTimer()
  {
    Inventory inv = Inventory.Instance;
    // Only the hours, minutes and seconds fields are shown, so any whole days are left out.
    while (!IsReady())
    {
      System.TimeSpan time = inv.Yodo1TimeOfNextHolidayGift.TimeUntil;
      TimeTillGiftDisplay.stringToInsert = time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
      yield return new WaitForSeconds(1);
    }
    TimeTillGiftDisplay.stringToInsert = "00:00:00";
    while (IsReady())
    {
      Utils.Swap(ref TimeTillGiftDisplay.color, ref TimeTillGiftDisplay.outlineColor);
      yield return new WaitForSeconds(1);
    }
    // When the gift is no longer ready, a fresh copy of this routine restarts the countdown;
    // OnDisable stops the copy stored here.
    GiftTimerCo = StartCoroutine(ProcessGiftTimer());
  }
  /// <summary>
  /// An all-ones mask with one bit per gift; for example, 5 gifts give 31.
  /// </summary>
  private int MaxItemValue()
  {
    int value = 0;
    for (int i = 0; i < AllGifts.Count; i++)
      value += (1 << i);
    return value;
  }
  /// <summary>
  /// Counts the set bits; for example, 0b10110 gives 3.
  /// </summary>
  private int GetNumberGiftsOpened(int items)
  {
    int numItems = 0;
    while (items > 0)
    {
      if ((items & 1) > 0)
        numItems++;
      items = items >> 1;
    }
    return numItems;
  }
  private void SetGiftsOpened(int items)
  {
    int index = 0;
    while (items > 0)
    {
      if ((items & 1) > 0)
        AllGiftButtons[index].gameObject.SetActive(false);
      items = items >> 1;
      index++;
    }
  }
  /// <summary>
  /// Marks the menu unlocked if any price-point item is owned or it was already unlocked, then
  /// refreshes the price text.
  /// </summary>
  private void UpdateIAPItem()
  {
    for (int i = 0; i < IAPPricePoints.Count; i++)
    {
      InventoryItem Holiday = Inventory.Instance.GetItem(IAPPricePoints[i]);
      if (Holiday.Bool || Inventory.Instance.Yodo1HolidayUnlocked.Bool)
      {
        UpdateIAPSuccess();
        break;
      }
    }
    UpdateIAPText();
  }
  void UpdateIAPText()
  {
    Product IAPKey = GetActiveIAP();
    if (IAPKey != null)
    {
      if (IAPKey.metadata == null)
        Debug.LogWarning("Missing metadata on holiday product");
      else
        IAPPrice.stringToInsert = IAPKey.metadata.localizedPriceString;
    }
  }

  // Update is called once per frame
  public void Update()
  {
    UpdateIAPText();
	}
	/// <summary>
	/// Shows every gift button without checking the opened mask.
	/// </summary>
	public void ForceUpdateButtons()
	{
		if (AllGiftButtons == null)
			return;
    for (int i = 0; i < AllGiftButtons.Count; i++)
    {
      AllGiftButtons[i].gameObject.SetActive(true);
    }
  }
  public void IsInGameplay()
  {
    Game.Instance.SetIsInState(Game.Instance.previousMenuState, true);
  }
}
