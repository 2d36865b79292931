/*
 * Runs a shop popup with two tabs: a chest list that is built once, and a set of card slots that
 * renews on a timer. InitList creates rows for table products whose category is 1, plus a fixed
 * number of inactive card slots, all from one prefab. SetCardList indexes those slots, so InitList
 * must run before OnEnable does. SetCardList regenerates the user's card list when its period has
 * run out or a refresh is forced, then fills the slots and starts a countdown. When the countdown
 * ends, it calls SetCardList again, so the list keeps renewing while the popup is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_ChestShop : UIPopup
{
	[SerializeField] GameObject chestList;
	[SerializeField] GameObject cardList;
	[SerializeField] Image chestTab;
	[SerializeField] Image cardTab;
	[SerializeField] GameObject contentsParent;
	[SerializeField] GameObject contentsParent2;
	[SerializeField] GameObject listItem;

	[SerializeField] GameObject cardRefreshInfo;
	[SerializeField] Text cardRefreshRemainTime;

    List<UIScrollItem_ChestShopItem> itemList = new List<UIScrollItem_ChestShopItem>();
	List<UIScrollItem_ChestShopItem> cardItemList = new List<UIScrollItem_ChestShopItem>();

	[SerializeField] Color defaultTabColor;
	[SerializeField] Color selectTabColor;

	bool startTimer = false;
	/// <summary>
	/// The countdown coroutine that is running now, if any. It is kept so that SetCardList can stop
	/// it before starting a new one.
	/// </summary>
	Coroutine waitCo = null;
    float waitTimesecond = 0;
    double pauseTime = 0;
    double pausedTime = 0;

    void Start ()
	{
	}
	
	void Update ()
	{
	}

	public void InitList()
    {
		foreach(KeyValuePair<int, TableChestShopInfo> product in MonoBehaviourSingleton<TableManager>.instance.ChestShopProductList)
        {
			if(product.Value.Category == 1)
            {
				Debug.Log(" Remove Ads Check " + Immortal<UserDataManager>.instance.GetBuyRemoveAdsState() + " " + product.Value.ItemType);
				// A remove-ads product is not listed once the user's remove-ads state is 1.
				if (Immortal<UserDataManager>.instance.GetBuyRemoveAdsState() == 1 && product.Value.ItemType == GameObjectType.removeAds)
                    continue;
				
				GameObject create = null;
				create = GameObject.Instantiate(listItem);
				create.transform.SetParent(contentsParent.transform);
				create.GetComponent<UIScrollItem_ChestShopItem>().InitItem(product.Value);
				itemList.Add(create.GetComponent<UIScrollItem_ChestShopItem>());
				create.transform.localPosition = Vector3.zero;
				create.transform.localScale = Vector3.one;
                create.SetActive(true);
            }
        }

		// Slots start inactive and carry no item; SetCardList initialises and activates only the
		// slots it fills.
		for (int i = 0; i < MonoBehaviourSingleton<GameConfig>.instance.GetCardSlotAmount; i++)
        {
			GameObject create = null;
			create = GameObject.Instantiate(listItem);
			create.transform.SetParent(contentsParent2.transform);
			cardItemList.Add(create.GetComponent<UIScrollItem_ChestShopItem>());
			create.transform.localPosition = Vector3.zero;
			create.transform.localScale = Vector3.one;
			create.SetActive(false);
		}
    }

	public void OnEnable()
	{
		// Only rows active in the hierarchy are refreshed; hidden rows keep their old state until
		// they show again.
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].gameObject.activeInHierarchy)
			{
				itemList[i].RefreshItem();
			}
		}
		SetCardList();
	}

	public void OnChest()
	{
		chestList.SetActive(true);
		cardList.SetActive(false);
		chestTab.color = selectTabColor;
		cardTab.color = defaultTabColor;
		// The card refresh countdown label belongs to the card tab only, so it is hidden here and
		// shown by OnCard.
		cardRefreshInfo.SetActive(false);
		for (int i = 0; i < itemList.Count; i++)
		{
			if (itemList[i].gameObject.activeInHierarchy)
			{
				itemList[i].RefreshItem();
			}
		}
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);
	}
	public void OnCard()
	{
		chestList.SetActive(false);
		cardList.SetActive(true);
		chestTab.color = defaultTabColor;
		cardTab.color = selectTabColor;
		cardRefreshInfo.SetActive(true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);
	}

	public void SetCardList(bool refreshForce = false)
    {
		// Remaining seconds are the last refresh time plus the configured period, minus now. For
		// example, 1000 + 3600 - 4000 gives 600.
		int remainRefreshTime = Immortal<UserDataManager>.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
		if(remainRefreshTime <= 0 || refreshForce)
        {
			Immortal<UserDataManager>.instance.SetShopCardList();
			// The remaining time is recomputed after the list is regenerated, so the countdown
			// starts from the refresh time as it stands now.
			remainRefreshTime = Immortal<UserDataManager>.instance.GetShopCardRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetCardRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
		}

		Dictionary<int, TableChestShopInfo> chestShopList = MonoBehaviourSingleton<TableManager>.instance.ChestShopProductList;
		List<UserShopCardInfo> currentList = Immortal<UserDataManager>.instance.GetShopCardList();
		for(int i = 0; i < currentList.Count; i ++)
        {
			// A card number missing from the product table leaves the slot at the same index
			// unchanged.
			if(chestShopList.ContainsKey(currentList[i].cardNo))
            {
				TableChestShopInfo info = chestShopList[currentList[i].cardNo];
				cardItemList[i].InitItem(info);
				cardItemList[i].gameObject.SetActive(true);
            }
        }

		// The first slot is marked free on every call, whatever card it holds.
		cardItemList[0].SetFreeItem();
		// A new countdown starts on every call, including from OnEnable and from the end of
		// StartWait; a countdown still running is stopped first so only one updates the text.
		if (waitCo != null)
		{
			StopCoroutine(waitCo);
		}
		waitCo = StartCoroutine(StartWait(remainRefreshTime));
	}

	IEnumerator StartWait(int waitTime)
    {
		waitTimesecond = waitTime;

		// A value of 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
		int hour = (int)waitTimesecond / 3600;
		int minute = ((int)waitTimesecond % 3600) / 60;
		int second = (int)waitTimesecond % 60;
		string remainTimeStr = "";
		// The localised label is placed in front of the time. If no row is found, a fixed
		// placeholder is used and the font size is left unchanged.
		LanguageInfo table = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord((int)Language_Type.RemainRefresh, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
		if(table != null)
        {
			remainTimeStr = table.Text;
			cardRefreshRemainTime.fontSize = table.FontSize;
        }
        else
        {
			remainTimeStr = "no data";
		}
		cardRefreshRemainTime.text = remainTimeStr + string.Format("{0:D2}", hour) + ":"
									+ string.Format("{0:D2}", minute) + ":"
									+ string.Format("{0:D2}", second);

		int currentTime = waitTime;
		float time =  MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		do
		{
			// The wait lasts about one 60 Hz frame. Elapsed time is measured with TimeManager's
			// game time, not with the wait itself.
			yield return new WaitForSeconds(0.0166666f);
			float deltaS = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
			time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTimesecond -= deltaS;
			// The label is rebuilt only when the whole-second part changes, not on every tick.
			if ((int)waitTimesecond != currentTime)
			{
				hour = (int)waitTimesecond / 3600;
				minute = ((int)waitTimesecond % 3600) / 60;
				second = (int)waitTimesecond % 60;
				cardRefreshRemainTime.text = remainTimeStr + string.Format("{0:D2}", hour) + ":"
											+ string.Format("{0:D2}", minute) + ":"
											+ string.Format("{0:D2}", second);
			}
			// Because this is a do-while loop, a waitTime of zero or less still waits one tick
			// before the loop ends.
			currentTime = (int)waitTimesecond;
		} while (currentTime > 0);

		// SetCardList finds the period over and regenerates the list, then starts a new countdown.
		SetCardList();
	}

	public override void ClosePopup()
	{
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);
	}

	public void OnRefershCard()
    {
		// This opens a confirmation popup. Only a result of 1 forces the card list to refresh.
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CardRefresh(delegate (int result) {
			if (result == 1)
			{
				SetCardList(true);
			}
		});
    }
}
