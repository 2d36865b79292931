/*
 * Drives one row of the chest shop list for a TableChestShopInfo entry, showing it as a chest or
 * card priced in gold or gem, earned through a reward ad or a timed free open, or sold as an
 * in-app product. InitItem stores the entry and builds a first layout. RefreshItem rebuilds the
 * row from current user data and, when a free chest is still on cooldown, starts the StartWait
 * coroutine, which counts down, adds a chest and then calls RefreshItem again. The button handlers
 * change user data through UserDataManager, reveal rewards through popups and redraw the affected
 * panels. RefreshItem and the handlers read the info field without a null check, so InitItem must
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityInApp;

/// <summary>
/// The row has four groups of objects: the shared name and goods slot, the free/ad panel, the
/// inventory purchase panel and the non-consumable panel. InitItem and RefreshItem switch the
/// freeItem, inventory and nonconsumableItem roots so that the panel matching the entry's category
/// and price type is shown.
/// </summary>
public class UIScrollItem_ChestShopItem : MonoBehaviour
{
    // 공통.
    [SerializeField]
    private GameObject Goods;
    /// <summary>
    /// Shows the localized entry name, or the literal "no data" when the language table has no word
    /// for info.Name. The font size is copied only when a word is found.
    /// </summary>
    [SerializeField]
    private Text ItemName;

    // 무료 아이템.
    [SerializeField]
    private GameObject freeItem;
    /// <summary>
    /// Countdown text in HH:MM:SS written by StartWait. It is set to an empty string when the free
    /// open is ready or when SetFreeItem takes over the panel.
    /// </summary>
    [SerializeField]
    private Text freeTimeRemain;
    [SerializeField]
    private Text freeChest;
    [SerializeField]
    private Text freeItemAmount;
    /// <summary>
    /// Plain free-open button, shown when the chest cooldown has ended. It is switched together
    /// with freebuttonEnableAds, freebuttonDisable and freebuttonAlready to pick the button state.
    /// </summary>
    [SerializeField]
    private GameObject freebuttonEnable;
    /// <summary>
    /// Shown during the chest cooldown only while IsOpenFreeChestState is 0, so the wait can be
    /// skipped by an ad. SetFreeItem also shows it for a card that has not been taken.
    /// </summary>
    [SerializeField]
    private GameObject freebuttonEnableAds;
    [SerializeField]
    private GameObject freebuttonDisable;
    /// <summary>
    /// Only SetFreeItem shows this marker, for a card already taken; RefreshItem hides it before
    /// redrawing.
    /// </summary>
    [SerializeField]
    private GameObject freebuttonAlready;

    // 인벤토리.
    [SerializeField]
    private GameObject inventory;
    [SerializeField]
    private GameObject inventoryItem;
    [SerializeField]
    private GameObject inventoryBuy;
    /// <summary>
    /// Single-price buy layout used by card entries. It is filled from Price1 through
    /// inventoryBuyPrice and inventoryBuyPriceIcon.
    /// </summary>
    [SerializeField]
    private GameObject inventoryBuyOne;
    /// <summary>
    /// Open button, shown while the user owns at least one chest of info.Item.
    /// </summary>
    [SerializeField]
    private GameObject inventoryOpenEnable;
    [SerializeField]
    private Text inventoryBuyPrice;
    [SerializeField]
    private Image inventoryBuyPriceIcon;

    /// <summary>
    /// Two-option buy layout used by chest entries. The 01 fields show Amount1, Price1 and
    /// PriceType1, and the 02 fields show the second set, matching OnBuyChest(1) and OnBuyChest(2).
    /// </summary>
    [SerializeField]
    private GameObject inventoryBuyTwo;
    [SerializeField]
    private Text inventoryAmount;
    [SerializeField]
    private Text inventoryType;
    [SerializeField]
    private Text inventoryBuyAmount01;
    [SerializeField]
    private Text inventoryChest01;
    [SerializeField]
    private Text inventoryBuyPrice01;
    [SerializeField]
    private Image inventoryBuyPriceIcon01;
    [SerializeField]
    private Text inventoryBuyAmount02;
    [SerializeField]
    private Text inventoryChest02;
    [SerializeField]
    private Text inventoryBuyPrice02;
    [SerializeField]
    private Image inventoryBuyPriceIcon02;
    /// <summary>
    /// Shown in place of the buy panel once GetShopCardState returns 1 for this card.
    /// </summary>
    [SerializeField]
    private GameObject inventoryOpenAlready;

    // 비소모품
    [SerializeField]
    private GameObject nonconsumableItem;
    [SerializeField]
    private Text nonconsumableItemDesc;
    /// <summary>
    /// Shows the store's price string when InAppPurchase has one; otherwise it shows the table's
    /// Price1 as a plain number.
    /// </summary>
    [SerializeField]
    private Text nonconsumableItemPrice;


    /// <summary>
    /// Shop table row for this entry. It stays null until InitItem stores it.
    /// </summary>
    private TableChestShopInfo info = null;

    private GameObject Item = null;

    /// <summary>
    /// Gate for OnOpenChest. It is true only while a positive owned chest count is shown, and is
    /// set by InitItem, RefreshItem and RefreshChestInfo.
    /// </summary>
    private bool enableOpenChest = false;
    private bool setForceFreeItem = false;
    
    private bool startTimer = false;
    /// <summary>
    /// Remaining cooldown in seconds, kept as a float so StartWait can subtract fractional frame
    /// deltas.
    /// </summary>
    private float waitTimesecond = 0f;

    /// <summary>
    /// Current time recorded when the application is paused.
    /// </summary>
    double pauseTime = 0.0f;
    /// <summary>
    /// Length of the last pause, computed on resume as the current time minus pauseTime.
    /// </summary>
    double pausedTime = 0.0f;
    /// <summary>
    /// Goods object returned by UIGoodsList. Card entries call SetInfo on its card component, and
    /// OpenChest passes it to the chest-open popup.
    /// </summary>
    private GameObject createGoods = null;

    /// <summary>
    /// Handle to the running countdown, so RefreshItem can stop it before starting a new one. Two
    /// countdowns at once would both write the timer text, and each would add a chest when it ends.
    /// </summary>
    private Coroutine waitCoroutine = null;

    /// <summary>
    /// True while a reward video is pending, so further taps do not request another one. The ad
    /// callback clears it for any result, and InitItem, RefreshItem and SetFreeItem also reset it.
    /// </summary>
    bool showAdsFlag = false;

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Throws a NullReferenceException if called before InitItem, because info is still null.
    /// </summary>
    public int GetProductNo()
    {
        return info.ProductNo;
    }

    /// <summary>
    /// Builds the row's first layout from the table entry, the owned chest count and the card
    /// state. It never computes the real cooldown or starts the countdown; only RefreshItem does
    /// that.
    /// </summary>
    public void InitItem(TableChestShopInfo info)
    {
        // Stored first because every branch below, and every later handler, reads this field.
        this.info = info;
        // Clears the pending-ad guard so the ad button responds for this entry.
        showAdsFlag = false;

        // Looks up the name for the current language. On a miss the text becomes "no data" and the
        // font size is left unchanged.
        LanguageInfo nameInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if(nameInfo != null)
        {
            ItemName.text = nameInfo.Text;
            ItemName.fontSize = nameInfo.FontSize;
        }
        else
        {
            ItemName.text = "no data";
        }
        // Every branch places the same goods visual under Goods. The returned object is kept for
        // card setup below and for the chest-open popup.
        if (info.Category == 1)
        {
            if (info.PriceType1 == ItemPriceType.inapp)
            {
                createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, info.Goods);
            }
            else
            {
                createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, info.Goods);
            }
        }
        else
        {
            createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, info.Goods);
        }

        // Category 1 is handled as a chest (owned counts, OpenChest) and category 2 as a card. Any
        // other category gets only the name and the goods visual.
        if (info.Category == 1)
        {
            // 상점 상자.

            int remainCount = 0;
            // Owned count for this chest id; a missing user record counts as zero.
            UserChestInfo chestInfo = Immortal<UserDataManager>.instance.GetUserChestInfo(info.Item);
            if (chestInfo != null)
            {
                remainCount = chestInfo.amount;
            }

            // Gold or gem chests use the inventory panel. With chests in stock it shows the count
            // and an open button; with none it shows the two purchase options.
            if (info.PriceType1 == ItemPriceType.gem || info.PriceType1 == ItemPriceType.gold)
            {
                freeItem.SetActive(false);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(true);

                // 상자. (고정 텍스트로 작성)
                LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(419, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                // A fixed language entry labels the type text and both buy options. On a miss, all
                // three show "no data".
                if(text != null)
                {
                    inventoryType.text = text.Text;
                    inventoryType.fontSize = text.FontSize;
                    inventoryChest01.text = text.Text;
                    inventoryChest01.fontSize = text.FontSize;
                    inventoryChest02.text = text.Text;
                    inventoryChest02.fontSize = text.FontSize;
                }
                else
                {
                    inventoryType.text = "no data";
                    inventoryChest01.text = "no data";
                    inventoryChest02.text = "no data";
                }

                // Example: remainCount 3 shows "x3" and enables OnOpenChest; remainCount 0
                // switches to the two-option buy layout and disables it.
                if (remainCount > 0)
                {
                    inventoryItem.SetActive(true);
                    inventoryBuy.SetActive(false);
                    inventoryOpenEnable.SetActive(true);
                    inventoryAmount.text = "x" + remainCount.ToString();
                    enableOpenChest = true;
                }
                else
                {
                    inventoryItem.SetActive(false);
                    inventoryBuy.SetActive(true);
                    inventoryBuyOne.SetActive(false);
                    inventoryBuyTwo.SetActive(true);

                    // Option 1 is filled from Amount1 and Price1. The icon is replaced only for
                    // gem or gold, so any other price type keeps the prefab's sprite.
                    inventoryBuyAmount01.text = "x" + info.Amount1.ToString();
                    inventoryBuyPrice01.text = info.Price1.ToString();
                    if(info.PriceType1 == ItemPriceType.gem)
                    {
                        inventoryBuyPriceIcon01.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                    }
                    if (info.PriceType1 == ItemPriceType.gold)
                    {
                        inventoryBuyPriceIcon01.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                    }
                    // Option 2 uses its own PriceType2, so the two options can be priced in
                    // different currencies.
                    inventoryBuyAmount02.text = "x" + info.Amount2.ToString();
                    inventoryBuyPrice02.text = info.Price2.ToString();
                    if (info.PriceType2 == ItemPriceType.gem)
                    {
                        inventoryBuyPriceIcon02.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                    }
                    if (info.PriceType2 == ItemPriceType.gold)
                    {
                        inventoryBuyPriceIcon02.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                    }

                    enableOpenChest = false;
                }
            }
            else if (info.PriceType1 == ItemPriceType.showAds)
            {
                // 광고 시청으로 획득 아이템.
                // 개수가 있으면 광고재생없이 해금으로 동작
                if (remainCount > 0)
                {
                    // With chests already owned, the free panel shows only the reward amount, with
                    // no label and no countdown.
                    freeChest.gameObject.SetActive(false);
                    freeTimeRemain.text = "";
                    freeItemAmount.text = "x" + info.Amount1.ToString();
                }
                else
                {
                    // With no chest owned, the free panel shows a fixed "01:00:00" text; the real
                    // remaining time is computed only in RefreshItem.
                    freeChest.gameObject.SetActive(true);
                    freeItem.SetActive(true);
                    nonconsumableItem.SetActive(false);
                    inventory.SetActive(false);
                    freebuttonEnable.SetActive(true);
                    freebuttonDisable.SetActive(true);
                    freeTimeRemain.text = "01:00:00";
                    freeItemAmount.text = "";
                }
            }
            else if(info.PriceType1 == ItemPriceType.inapp)
            {
                // An in-app chest entry uses the non-consumable panel, with a localized
                // description and a price.
                freeItem.SetActive(false);
                nonconsumableItem.SetActive(true);
                inventory.SetActive(false);

                LanguageInfo descInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (descInfo != null)
                {
                    nonconsumableItemDesc.text = descInfo.Text;
                    nonconsumableItemDesc.fontSize = descInfo.FontSize;
                }
                else
                {
                    nonconsumableItemDesc.text = "no data";
                }

                // Asks InAppPurchase for the price string of kProductID_RemoveAds.
                string price = MonoBehaviourSingleton<InAppPurchase>.instance.GetPriceInfo(InAppPurchase.kProductID_RemoveAds);
                if (price != null)
                {
                    nonconsumableItemPrice.text = price;
                }
                else
                {
                    // 아직 스토어에서 정보받아오지 못했다.
                    nonconsumableItemPrice.text = info.Price1.ToString();
                }
            }
        }
        else if (info.Category == 2)
        {
            // 상점 카드.
            if (info.PriceType1 == ItemPriceType.gem || info.PriceType1 == ItemPriceType.gold)
            {
                // Card entries use the inventory panel with the single-price layout, showing
                // Amount1 cards for Price1.
                freeItem.SetActive(false);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(true);

                // 카드. (고정 텍스트로 작성)
                LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(420, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (text != null)
                {
                    inventoryType.text = text.Text;
                    inventoryType.fontSize = text.FontSize;
                }
                else
                {
                    inventoryType.text = "no data";
                }

                inventoryItem.SetActive(true);
                inventoryOpenEnable.SetActive(false);
                inventoryAmount.text = "x" + info.Amount1.ToString();
                inventoryBuyPrice.text = info.Price1.ToString();
                if (info.PriceType1 == ItemPriceType.gem)
                {
                    inventoryBuyPriceIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                }
                if (info.PriceType1 == ItemPriceType.gold)
                {
                    inventoryBuyPriceIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                }

                // 이미 구매한 카드인지 체크..
                if (Immortal<UserDataManager>.instance.GetShopCardState(info.ProductNo) == 1)
                {
                    // A card marked with state 1 by OnBuyCard or GetItem is shown as taken, and
                    // its buy panel is hidden.
                    inventoryOpenAlready.SetActive(true);
                    inventoryBuy.SetActive(false);
                }
                else
                {
                    inventoryOpenAlready.SetActive(false);
                    inventoryBuy.SetActive(true);
                    inventoryBuyOne.SetActive(true);
                    inventoryBuyTwo.SetActive(false);
                }
            }
            else if (info.PriceType1 == ItemPriceType.showAds)
            {
                // An ad-card row starts with fixed texts; SetFreeItem can later redraw this panel
                // with the real amount and taken state.
                freeItem.SetActive(true);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(false);
                freebuttonEnable.SetActive(true);
                freebuttonDisable.SetActive(true);
                freeTimeRemain.text = "01:00:00";
                freeItemAmount.text = "x2";

            }
            else if (info.PriceType1 == ItemPriceType.inapp)
            {
                string price = MonoBehaviourSingleton<InAppPurchase>.instance.GetPriceInfo(InAppPurchase.kProductID_RemoveAds);
                if (price != null)
                {
                    nonconsumableItemPrice.text = price;
                }
                else
                {
                    // 아직 스토어에서 정보받아오지 못했다.
                    nonconsumableItemPrice.text = info.Price1.ToString();
                }
            }

            // The goods visual is a card prefab here, so the component matching ItemType receives
            // the item id. Other item types leave it unset.
            if(info.ItemType == GameObjectType.character)
            {
                createGoods.GetComponent<UICardCharacter>().SetInfo(info.Item);
            }
            else if(info.ItemType == GameObjectType.weapon)
            {
                createGoods.GetComponent<UICardWeapon>().SetInfo(info.Item);
            }
            else if (info.ItemType == GameObjectType.skill)
            {
                createGoods.GetComponent<UICardSkill>().SetInfo(info.Item);
            }
        }

    }
    /// <summary>
    /// Rebuilds the row from live user data: owned chests, cooldown time, free-open state, bought
    /// cards and the remove-ads purchase. StartWait calls it again when a countdown ends.
    /// </summary>
    public void RefreshItem()
    {
        showAdsFlag = false;
        // Forces the row back to unit scale before redrawing.
        gameObject.transform.localScale = Vector3.one;
        LanguageInfo nameInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (nameInfo != null)
        {
            ItemName.text = nameInfo.Text;
            ItemName.fontSize = nameInfo.FontSize;
        }
        else
        {
            ItemName.text = "no data";
        }

        
        // Hides the state-specific markers first, so each branch below only turns on what applies
        // to it.
        inventoryOpenEnable.SetActive(false);
        inventoryOpenAlready.SetActive(false);
        freebuttonAlready.SetActive(false);
        if (info.Category == 1)
        {
            // 상자.
            int remainCount = 0;
            UserChestInfo chestInfo = Immortal<UserDataManager>.instance.GetUserChestInfo(info.Item);
            if (chestInfo != null)
            {
                remainCount = chestInfo.amount;
            }

            if (info.PriceType1 == ItemPriceType.gem || info.PriceType1 == ItemPriceType.gold)
            {
                freeItem.SetActive(false);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(true);

                // 상자. (고정 텍스트로 작성)
                LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(419, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (text != null)
                {
                    inventoryType.text = text.Text;
                    inventoryType.fontSize = text.FontSize;
                    inventoryChest01.text = text.Text;
                    inventoryChest01.fontSize = text.FontSize;
                    inventoryChest02.text = text.Text;
                    inventoryChest02.fontSize = text.FontSize;
                }
                else
                {
                    inventoryType.text = "no data";
                    inventoryChest01.text = "no data";
                    inventoryChest02.text = "no data";
                }

                // Same stock rule as in InitItem. In the buy case the open button is hidden
                // explicitly, because this method may run over an earlier state that showed it.
                if (remainCount > 0)
                {
                    inventoryItem.SetActive(true);
                    inventoryBuy.SetActive(false);
                    inventoryOpenEnable.SetActive(true);
                    inventoryAmount.text = "x" + remainCount.ToString();
                    enableOpenChest = true;
                }
                else
                {
                    inventoryItem.SetActive(false);
                    inventoryBuy.SetActive(true);
                    inventoryOpenEnable.SetActive(false);
                    inventoryBuyOne.SetActive(false);
                    inventoryBuyTwo.SetActive(true);
                    inventoryBuyAmount01.text = "x" + info.Amount1.ToString();
                    inventoryBuyPrice01.text = info.Price1.ToString();
                    if (info.PriceType1 == ItemPriceType.gem)
                    {
                        inventoryBuyPriceIcon01.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                    }
                    if (info.PriceType1 == ItemPriceType.gold)
                    {
                        inventoryBuyPriceIcon01.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                    }
                    inventoryBuyAmount02.text = "x" + info.Amount2.ToString();
                    inventoryBuyPrice02.text = info.Price2.ToString();
                    if (info.PriceType2 == ItemPriceType.gem)
                    {
                        inventoryBuyPriceIcon02.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                    }
                    if (info.PriceType2 == ItemPriceType.gold)
                    {
                        inventoryBuyPriceIcon02.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                    }
                    enableOpenChest = false;
                }

            }
            else if (info.PriceType1 == ItemPriceType.showAds)
            {
                // Owned ad chests switch to the inventory panel and set enableOpenChest, so they
                // are opened through OnOpenChest.
                if (remainCount > 0)
                {
                    freeItem.SetActive(false);
                    inventory.SetActive(true);

                    inventoryItem.SetActive(true);
                    inventoryBuy.SetActive(false);
                    inventoryOpenEnable.SetActive(true);
                    inventoryAmount.text = "x" + remainCount.ToString();


                    enableOpenChest = true;

                }
                else
                {
                    nonconsumableItem.SetActive(false);
                    inventory.SetActive(false);
                    freeItem.SetActive(true);

                    // 제한 시간 유효한지 체크. 0 이하이면 무료 개봉, 아니면 남은시간.
                    int leftTimer = Immortal<UserDataManager>.instance.ShopChestRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetChestRefreshTime 
                        - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
                    // leftTimer is the last free-open time plus the configured refresh interval
                    // minus now. Example: refreshed at 1000 with an interval of 3600 and now 2800
                    // gives 1800, so a 00:30:00 countdown starts. From 4600 on the value is 0 or
                    // less and the free open is offered.
                    if (leftTimer <= 0)
                    {
                        freeChest.gameObject.SetActive(true);
                        LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(419, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                        if (text != null)
                        {
                            freeChest.text = text.Text;
                            freeChest.fontSize = text.FontSize;
                        }
                        else
                        {
                            freeChest.text = "no data";
                        }
                        // Ready state: only freebuttonEnable is shown. OnOpenFreeChest checks the
                        // same time rule again before granting anything.
                        freebuttonEnable.SetActive(true);
                        freebuttonEnableAds.SetActive(false);
                        freebuttonDisable.SetActive(false);
                        freeTimeRemain.text = "";
                        freeItemAmount.text = "x" + info.Amount1.ToString();
                    }
                    else
                    {                        
                        freeChest.gameObject.SetActive(false);
                        // During the cooldown the ad button appears only while
                        // IsOpenFreeChestState is 0. OnOpenFreeChestAds reads the same state for
                        // chests and returns when it is 1.
                        if (Immortal<UserDataManager>.instance.IsOpenFreeChestState == 0)
                        {
                            freebuttonEnableAds.SetActive(true);
                            freebuttonEnable.SetActive(false);
                            freebuttonDisable.SetActive(false);
                        }
                        else
                        {
                            freebuttonEnableAds.SetActive(false);
                            freebuttonEnable.SetActive(false);
                            freebuttonDisable.SetActive(true);
                        }
                        freeItemAmount.text = "";
                        // Stops the previous countdown first so the row keeps only one, since each
                        // countdown adds a chest and calls RefreshItem when it ends.
                        if (waitCoroutine != null)
                        {
                            StopCoroutine(waitCoroutine);
                        }
                        waitCoroutine = StartCoroutine(StartWait(leftTimer));
                    }
                }
            }
            else if (info.PriceType1 == ItemPriceType.inapp)
            {
                // Once remove-ads is bought, its own entry is hidden and nothing more is drawn.
                // Other in-app entries are still set up.
                if (Immortal<UserDataManager>.instance.GetBuyRemoveAdsState() == 1 && info.ItemType == GameObjectType.removeAds)
                {
                    gameObject.SetActive(false);
                    return;
                }

                freeItem.SetActive(false);
                nonconsumableItem.SetActive(true);
                inventory.SetActive(false);

                LanguageInfo descInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (descInfo != null)
                {
                    nonconsumableItemDesc.text = descInfo.Text;
                    nonconsumableItemDesc.fontSize = descInfo.FontSize;
                }
                else
                {
                    nonconsumableItemDesc.text = "no data";
                }

                string price = MonoBehaviourSingleton<InAppPurchase>.instance.GetPriceInfo(InAppPurchase.kProductID_RemoveAds);
                if (price != null)
                {
                    nonconsumableItemPrice.text = price;
                }
                else
                {
                    // 아직 스토어에서 정보받아오지 못했다.
                    nonconsumableItemPrice.text = info.Price1.ToString();
                }
            }
        }
        else if (info.Category == 2)
        {
            // 상점 카드.
            if (info.PriceType1 == ItemPriceType.gem || info.PriceType1 == ItemPriceType.gold)
            {
                freeItem.SetActive(false);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(true);

                // 카드. (고정 텍스트로 작성)
                LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(420, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (text != null)
                {
                    inventoryType.text = text.Text;
                    inventoryType.fontSize = text.FontSize;
                }
                else
                {
                    inventoryType.text = "no data";
                }

                inventoryItem.SetActive(true);
                inventoryOpenEnable.SetActive(false);
                inventoryBuy.SetActive(true);
                inventoryBuyOne.SetActive(true);
                inventoryBuyTwo.SetActive(false);
                inventoryAmount.text = "x" + info.Amount1.ToString();
                inventoryBuyPrice.text = info.Price1.ToString();
                if (info.PriceType1 == ItemPriceType.gem)
                {
                    inventoryBuyPriceIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
                }
                if (info.PriceType1 == ItemPriceType.gold)
                {
                    inventoryBuyPriceIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
                }

                // 이미 구매한 카드인지 체크..
                if (Immortal<UserDataManager>.instance.GetShopCardState(info.ProductNo) == 1)
                {
                    inventoryOpenAlready.SetActive(true);
                    inventoryBuy.SetActive(false);
                }
                else
                {
                    inventoryOpenAlready.SetActive(false);
                    inventoryBuy.SetActive(true);
                    inventoryBuyOne.SetActive(true);
                    inventoryBuyTwo.SetActive(false);
                }
            }
            else if (info.PriceType1 == ItemPriceType.showAds)
            {
                freeItem.SetActive(true);
                nonconsumableItem.SetActive(false);
                inventory.SetActive(false);
                freebuttonEnable.SetActive(true);
                freebuttonDisable.SetActive(true);
                freeTimeRemain.text = "01:00:00";
                freeItemAmount.text = "x2";
            }
            else if (info.PriceType1 == ItemPriceType.inapp)
            {
                string price = MonoBehaviourSingleton<InAppPurchase>.instance.GetPriceInfo(InAppPurchase.kProductID_RemoveAds);
                if (price != null)
                {
                    nonconsumableItemPrice.text = price;
                }
                else
                {
                    // 아직 스토어에서 정보받아오지 못했다.
                    nonconsumableItemPrice.text = info.Price1.ToString();
                }
            }
        }
    }
   

    public void SetSelect(bool enable)
    {
    }

    /// <summary>
    /// Plays a reward video for a chest or card entry and grants the item when the video succeeds.
    /// Without a network connection it shows a notice popup and does nothing else.
    /// </summary>
    public void OnOpenFreeChestAds()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
            return;
        }

        // The ad type depends on category: 1 uses shopChest unless the free-open state is already
        // 1 (then it returns), 2 uses shopCard, and any other category returns.
        AdsType adsType = AdsType.shopCard;
        if (info.Category == 1)
        {
            if (Immortal<UserDataManager>.instance.IsOpenFreeChestState == 1)
            {
                return;
            }
            else
            {
                adsType = AdsType.shopChest;
            }
        }
        else if (info.Category == 2)
        {
            adsType = AdsType.shopCard;
        }
        else
        {
            return;
        }
        
        
        // The guard is set before the request and cleared in the callback for any result, so a
        // failed or skipped video lets the user try again.
        if (showAdsFlag == true)
        {
            return;
        }

        showAdsFlag = true;
        // Logs a start event named after the ad type, for example "Ads_Shop_shopChest_Start". The
        // matching finish event is logged only when the result is 1.
        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_Shop_" + adsType.ToString() + "_Start");
        if (adsType == AdsType.shopCard)
        {
            MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(adsType, (adsResult) =>
            {
                showAdsFlag = false;
                // Only result 1 grants the reward; any other value just re-enables the button.
                if (adsResult == 1)
                {
                    MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_Shop_" + adsType.ToString() + "_Finish");
                    // Both paths call SetOpenFreeChest before granting the item, so the chest ad
                    // stays blocked until the next free open resets it.
                    Immortal<UserDataManager>.instance.SetOpenFreeChest();
                    GetItem();                
                }
            });
        }
        else
        {
            MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(adsType, (adsResult) =>
            {
                showAdsFlag = false;
                if (adsResult == 1)
                {
                    MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_Shop_" + adsType.ToString() + "_Finish");
                    Immortal<UserDataManager>.instance.SetOpenFreeChest();
                    GetItem();
                }
            });
        }

    }

    /// <summary>
    /// Grants a chest for free once the refresh interval has passed since ShopChestRefreshTime.
    /// Card entries, and taps made before the interval ends, do nothing.
    /// </summary>
    public void OnOpenFreeChest()
    {
        if (info.Category == 1)
        {
            if (Immortal<UserDataManager>.instance.ShopChestRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetChestRefreshTime -
                MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() <= 0)
            {
                // GetItem stamps a new ShopChestRefreshTime, so the next free open needs another
                // full interval counted from now.
                GetItem();
                Immortal<UserDataManager>.instance.ResetOpenFreeChest();
            }
        }
    }

    
    



    /// <summary>
    /// Shared grant step for ad and free opens. Chests go through OpenChest and restart the refresh
    /// timer; cards go through OpenCard and are marked taken. Both then switch the free panel to
    /// its disabled look.
    /// </summary>
    private void GetItem()
    {
        if (info.Category == 1)
        {
            // 상자.
            OpenChest();

            // The ad reward also restarts the timer, because RefreshItem and OnOpenFreeChest both
            // measure the cooldown from this stamp.
            Immortal<UserDataManager>.instance.ShopChestRefreshTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();

            freeChest.gameObject.SetActive(false);
            freebuttonEnable.SetActive(false);
            freebuttonDisable.SetActive(true);
            freeItemAmount.text = "";
        }
        else if (info.Category == 2)
        {
            OpenCard();
            // Marks the card as taken, so RefreshItem and SetFreeItem show it as already bought.
            Immortal<UserDataManager>.instance.SetShopCardState(info.ProductNo, 1);

            freeChest.gameObject.SetActive(false);
            freebuttonEnable.SetActive(false);
            freebuttonDisable.SetActive(true);
            freeItemAmount.text = "";
        }


        // Broadcasts UpdateChestNotify after either branch, so other listeners learn that chest or
        // card state changed.
        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.UpdateChestNotify;
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }

    /// <summary>
    /// Opens one owned chest, but only while the open button is enabled.
    /// </summary>
    public void OnOpenChest()
    {
        if (enableOpenChest == true)
        {
            // UserDataManager.OpenChest returns the count left. A negative value means nothing was
            // opened, so no popup, redraw or notice follows. Example: with 1 owned it returns 0,
            // the chest opens and RefreshChestInfo switches the row to the buy layout.
            int remainCount = Immortal<UserDataManager>.instance.OpenChest(info.Item);
            if (remainCount >= 0)
            {
                OpenChest();
                RefreshChestInfo(remainCount);

                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.UpdateChestNotify;
                Immortal<UIMessageProcess>.instance.ProcessMessage(message);
            }
                
        }
    }

    /// <summary>
    /// Redraws only the inventory panel for the given count. The buy texts and icons set earlier by
    /// InitItem or RefreshItem are left as they are.
    /// </summary>
    private void RefreshChestInfo(int remainCount)
    {
        if (remainCount > 0)
        {
            inventoryItem.SetActive(true);
            inventoryBuy.SetActive(false);
            inventoryOpenEnable.SetActive(true);
            inventoryAmount.text = "x" + remainCount.ToString();
            enableOpenChest = true;
        }
        else
        {
            inventoryItem.SetActive(false);
            inventoryBuy.SetActive(true);
            inventoryBuyOne.SetActive(false);
            inventoryBuyTwo.SetActive(true);
            inventoryOpenEnable.SetActive(false);
            enableOpenChest = false;
        }
    }

    /// <summary>
    /// type picks the option: 1 uses PriceType1, Price1 and Amount1, and 2 uses the second set. Any
    /// other value leaves priceType as none, so nothing happens.
    /// </summary>
    public void OnBuyChest(int type)
    {
        ItemPriceType priceType = ItemPriceType.none;
        int Price = 0;
        int Amount = 0;
        if (type == 1)
        {
            priceType = info.PriceType1;
            Price = info.Price1;
            Amount = info.Amount1;
        }
        else if (type == 2)
        {
            priceType = info.PriceType2;
            Price = info.Price2;
            Amount = info.Amount2;
        }

        // If gold is short, the shop popup for that currency opens instead of a purchase. Example:
        // Price 300 with 250 gold opens the popup; with exactly 300 gold the purchase goes
        // through, because the check is strictly less-than.
        if (priceType == ItemPriceType.gold)
        {
            if (Immortal<UserDataManager>.instance.GetGold() < Price)
            {

                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)priceType);
                return;
            }

            // Spends the gold, then updates the gold display by the negative amount before adding
            // the chests.
            Immortal<UserDataManager>.instance.UseGold(Price);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-Price);

            // AddChestAmount returns the new owned count, so after a purchase the row switches to
            // the open button.
            int remainCount = Immortal<UserDataManager>.instance.AddChestAmount(info.Item, Amount);
            RefreshChestInfo(remainCount);
        }
        else if (priceType == ItemPriceType.gem)
        {
            if (Immortal<UserDataManager>.instance.GetGem() < Price)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)priceType);
                return;
            }

            Immortal<UserDataManager>.instance.UseGem(Price);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(-Price);

            int remainCount = Immortal<UserDataManager>.instance.AddChestAmount(info.Item, Amount);
            RefreshChestInfo(remainCount);
        }
    }


    /// <summary>
    /// Buys the card for Price1 in gold or gem, grants it through OpenCard and marks it taken. The
    /// row's buttons are not changed here; RefreshItem shows the taken state.
    /// </summary>
    public void OnBuyCard()
    {
        if (info.PriceType1 == ItemPriceType.gold)
        {
            if (Immortal<UserDataManager>.instance.GetGold() < info.Price1)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)info.PriceType1);
                return;
            }

            Immortal<UserDataManager>.instance.UseGold(info.Price1);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(-info.Price1);

            OpenCard();
            Immortal<UserDataManager>.instance.SetShopCardState(info.ProductNo, 1);

        }
        else if (info.PriceType1 == ItemPriceType.gem)
        {
            if (Immortal<UserDataManager>.instance.GetGem() < info.Price1)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)info.PriceType1);
                return;
            }

            Immortal<UserDataManager>.instance.UseGem(info.Price1);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(-info.Price1);

            OpenCard();
            Immortal<UserDataManager>.instance.SetShopCardState(info.ProductNo, 1);
        }
    }

    /// <summary>
    /// Only removeAds entries act, and only with a network connection. When the purchase callback
    /// reports 1, it records the purchase, adds 100 gems and 5000 gold with matching display
    /// updates, and closes the current popup.
    /// </summary>
    public void OnBuyNonConsume()
    {
        if (info.ItemType == GameObjectType.removeAds)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
                return;
            }

            MonoBehaviourSingleton<InAppPurchase>.instance.BuyRemoveAds((result, product) =>
            {
                if (result == 1)
                {
                    Immortal<UserDataManager>.instance.SetBuyRemoveAdsState(1);

                    Immortal<UserDataManager>.instance.AddGem(100);
                    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(100);

                    Immortal<UserDataManager>.instance.AddGold(5000);
                    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(5000);

                    MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup();

                }
            });
        }
    }

    /// <summary>
    /// Rolls the chest's rewards through TableManager.OpenChest2, closes the current popup and
    /// opens the chest-open popup with a callback that reopens the chest shop. Mission and
    /// achievement counters are updated even when the chest id is not found in the table.
    /// </summary>
    private void OpenChest()
    {
        // 샵 상자.
        TableChestInfo chestInfo = MonoBehaviourSingleton<TableManager>.instance.GetChestInfo(info.Item);
        if (chestInfo != null)
        {
            // The list passed to the popup carries the rolled items plus the table entry's pick
            // counts and goods.
            FindChestList cList = new FindChestList();

            cList.list = MonoBehaviourSingleton<TableManager>.instance.OpenChest2(info.Item, 0);
            cList.pickCount = chestInfo.pickCount;
            cList.adsPickCount = chestInfo.adsPickCount;
            cList.goods = chestInfo.goods;

            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup();
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestOpen2(cList, createGoods, () =>
            {
                // 상점.
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestShop(0);
            });
        }

        //미션 갱신
        Immortal<UserDataManager>.instance.UpdateDailyMissionRecord(DailyMissionType.openChest, 1);
        Immortal<UserDataManager>.instance.UpdateAchievementRecord(AchieveType.OpenChest, 1);
        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.UpdateMissionNotify;
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }

    /// <summary>
    /// Reads the owned amount before adding Amount1, so the popup can show the count before the
    /// gain. Example: with 4 owned and Amount1 of 2, currentAmount is 4 and then 2 is added.
    /// </summary>
    private void OpenCard()
    {
        FindChestInfo cardInfo = new FindChestInfo();
        cardInfo.ItemType = info.ItemType;
        cardInfo.Item = info.Item;
        cardInfo.Amount = info.Amount1;
        cardInfo.probSum = 0;

        if (info.ItemType == GameObjectType.character)
        {
            cardInfo.currentAmount = Immortal<UserDataManager>.instance.GetCharacterInfo(info.Item).amount;
            Immortal<UserDataManager>.instance.AddCharacterAmount(info.Item, info.Amount1);
        }
        else if (info.ItemType == GameObjectType.weapon)
        {
            // The weapon count is read from the character record with the same item id.
            cardInfo.currentAmount = Immortal<UserDataManager>.instance.GetCharacterInfo(info.Item).weaponAmount;
            Immortal<UserDataManager>.instance.AddWeaponAmount(info.Item, info.Amount1);
        }
        else if (info.ItemType == GameObjectType.skill)
        {
            cardInfo.currentAmount = Immortal<UserDataManager>.instance.GetSkillAmount(info.Item);
            Immortal<UserDataManager>.instance.AddSkillAmount(info.Item, info.Amount1);
        }
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CardOpen(cardInfo, () =>
        {

        });
    }


    /// <summary>
    /// Counts waitTime seconds down using GameTime differences and refreshes the HH:MM:SS text
    /// whenever the whole-second value changes. At the end it adds one chest and redraws the row.
    /// </summary>
    private IEnumerator StartWait(int waitTime)
    {
        waitTimesecond = waitTime;

        // Example: 5025 s gives hour 1, min (5025 % 3600) / 60 = 1425 / 60 = 23 and second 5025 %
        // 60 = 45, shown as "01:23:45".
        int hour = (int)(waitTimesecond / 3600);
        int min = (int)((waitTimesecond % 3600f) / 60);
        int second = (int)(waitTimesecond % 60);

        freeTimeRemain.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);

        int currentTime = waitTime;

        float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
        do
        {
            // Waits about one 60 Hz frame. The amount subtracted comes from the GameTime
            // difference, so a long frame subtracts more.
            yield return new WaitForSeconds(0.0166666f);
            float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
            time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTimesecond -= deltaTime;

            // The text is rewritten only when the truncated second changes, not on every step.
            if ((int)waitTimesecond != currentTime)
            {
                hour = (int)(waitTimesecond / 3600);
                min = (int)((waitTimesecond % 3600f) / 60);
                second = (int)(waitTimesecond % 60);

                freeTimeRemain.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", second);
            }
            // The loop ends once the truncated remainder reaches 0, meaning less than one second
            // is left.
            currentTime = (int)waitTimesecond;


        } while (currentTime > 0);


        yield return new WaitForSeconds(0.1f);

        // 잔여 시간이 없어짐. 초기화 후 오픈 가능.
        Immortal<UserDataManager>.instance.AddChestAmount(info.Item, 1);
        // The chest just added makes remainCount positive, so RefreshItem shows this ad chest in
        // the inventory open layout instead of the free timer.
        RefreshItem();
    }

    /// <summary>
    /// Unity calls this on pause and on resume. The pause moment is recorded, and on resume
    /// pausedTime is set to the pause length.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            pauseTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
        }
        else
        {
            pausedTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() - pauseTime;
        }
    }

    /// <summary>
    /// Forces the free panel for an ad-offered card. It shows the fixed card label and the reward
    /// amount, then either the taken marker when GetShopCardState is 1, or the ad button alongside
    /// the disabled look.
    /// </summary>
    public void SetFreeItem()
    {
        showAdsFlag = false;
        setForceFreeItem = true;
        nonconsumableItem.SetActive(false);
        inventory.SetActive(false);
        freeItem.SetActive(true);
        freeChest.gameObject.SetActive(true);
        LanguageInfo text = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(420, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (text != null)
        {
            freeChest.text = text.Text;
            freeChest.fontSize = text.FontSize;
        }
        else
        {
            freeChest.text = "no data";
        }
        freeTimeRemain.text = "";
        freeItemAmount.text = "x" + info.Amount1.ToString();
        if (Immortal<UserDataManager>.instance.GetShopCardState(info.ProductNo) == 1)
        {
            freebuttonEnableAds.SetActive(false);
            freebuttonEnable.SetActive(false);
            freebuttonDisable.SetActive(false);
            freebuttonAlready.SetActive(true);
        }
        else
        {
            freebuttonEnableAds.SetActive(true);
            freebuttonEnable.SetActive(false);
            freebuttonDisable.SetActive(true);
            freebuttonAlready.SetActive(false);
        }
    }
}
