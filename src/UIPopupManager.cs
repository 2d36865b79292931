/*
 * Keeps a stack of open popup windows on one UI canvas, with a single shared background object
 * behind them. The public OpenPopup_ methods show their popup through the private OpenPopup and
 * then hand it its data; the one exception is the shop, which skips that step when it is already
 * showing. OpenPopup records the gold/gem bar state at that moment and pushes it onto the stack.
 * ClosePopup pops the top entry. If other popups remain, it restores the recorded state; if none
 * remain, it resets the lobby. A separate coroutine times out the loading overlay, which is not
 * part of the stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIPopupManager : MonoBehaviour
{
	[SerializeField] private GameObject PopupBG;

	// Popup
	[SerializeField] private GameObject Popup_Setting;
	[SerializeField] private GameObject Popup_DailyMission;
	[SerializeField] private GameObject Popup_Shop;
	[SerializeField] private GameObject Popup_TagMatchInfo;
	[SerializeField] private GameObject Popup_Rate;
	[SerializeField] private GameObject Popup_NoAds;
	[SerializeField] private GameObject Popup_ChestShop;
	[SerializeField] private GameObject Popup_GameResult;
	[SerializeField] private GameObject Popup_ChestOpen;
	[SerializeField] private GameObject Popup_ChestOpen2;
	[SerializeField] private GameObject Pop_BuyCardItem;

	[SerializeField] private GameObject Pop_Upgrade;
	[SerializeField] private GameObject Pop_Notice;
	[SerializeField] private GameObject Pop_Probabilities;
	[SerializeField] private GameObject Pop_Rank;
	[SerializeField] private GameObject Pop_ChangeNickName;
	[SerializeField] private GameObject Pop_NewSeason;
	[SerializeField] private GameObject Pop_TrainingCharacterSelect;
	[SerializeField] private GameObject Pop_TrainingDouble;
	[SerializeField] private GameObject Pop_IdleReward;
	[SerializeField] private GameObject Pop_CardRefresh;

	[SerializeField] private GameObject Pop_Loading;


	private Coroutine loadingCo = null;

	/// <summary>
	/// Snapshot of the gold/gem bar taken when a popup opens; ClosePopup reapplies it when that
	/// popup closes and others are still open.
	/// </summary>
	class OpenPopupInfo
	{
		public GameObject popup;
		public bool rankUI;
		public bool gemUI;
		public bool goldUI;
		public bool goldgemEnable;
	}

	/// <summary>
	/// Used as a stack: the last entry is the topmost popup, and entries stay in the order they
	/// were opened.
	/// </summary>
	private List<OpenPopupInfo> openPopups = new List<OpenPopupInfo>();

	public void FirstInit()
	{

	}

	/// <summary>
	/// Activates the manager itself first, then leaves the background and every popup hidden so the
	/// stack starts empty, and has five popups build their lists before any of them is opened.
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(true);

		PopupBG.SetActive(false);
		Popup_Setting.SetActive(false);
		Popup_DailyMission.SetActive(false);
		Popup_Shop.SetActive(false);
		Popup_TagMatchInfo.SetActive(false);
		Popup_Rate.SetActive(false);
		Popup_NoAds.SetActive(false);
		Popup_ChestShop.SetActive(false);
		Popup_GameResult.SetActive(false);
		Popup_ChestOpen.SetActive(false);
		Popup_ChestOpen2.SetActive(false);
		Pop_BuyCardItem.SetActive(false);
		Pop_Upgrade.SetActive(false);
		Pop_Notice.SetActive(false);
		Pop_Loading.SetActive(false);
		Pop_Probabilities.SetActive(false);
		Pop_Rank.SetActive(false);
		Pop_ChangeNickName.SetActive(false);
		Pop_NewSeason.SetActive(false);
		Pop_TrainingCharacterSelect.SetActive(false);
		Pop_TrainingDouble.SetActive(false);
		Pop_IdleReward.SetActive(false);
		Pop_CardRefresh.SetActive(false);

		Popup_TagMatchInfo.GetComponent<UIPopup_TagMatchInfo>().InitList();
		Popup_Shop.GetComponent<UIPopup_Shop>().InitList();
		Popup_ChestShop.GetComponent<UIPopup_ChestShop>().InitList();
		Pop_Rank.GetComponent<UIPopup_Ranking>().InitList();
		Pop_TrainingCharacterSelect.GetComponent<UIPopup_TrainingCharacterSelect>().InitList();
	}

	public void OpenPopup_Setting()
	{
		OpenPopup(Popup_Setting);
		Popup_Setting.GetComponent<UIPopup_Setting>().Open();
	}

	public void OpenPopup_DailyMission()
	{
		OpenPopup(Popup_DailyMission);
		Popup_DailyMission.GetComponent<UIPopup_DailyMission>().SetInfo();
	}

	/// <summary>
	/// When the shop is already showing, only its content switches to the new price type. Pushing
	/// it again would leave two stack entries for one popup, so it would take two closes to dismiss
	/// it. The int is cast to ItemPriceType without a range check.
	/// </summary>
	public void OpenPopup_Shop(int type)
	{
		if (Popup_Shop.activeSelf)
		{
			Popup_Shop.GetComponent<UIPopup_Shop>().Open((ItemPriceType)type);
		}
		else
		{
			OpenPopup(Popup_Shop);
			Popup_Shop.GetComponent<UIPopup_Shop>().Open((ItemPriceType)type);
		}
	}

	public bool IsOpenPopupShop()
	{
		return Popup_Shop.activeSelf;
	}

	public void OpenPopup_TagMatchInfo()
	{
		OpenPopup(Popup_TagMatchInfo);
	}

	public void OpenPopup_Rate()
	{
		OpenPopup(Popup_Rate);
	}

	public void OpenPopup_NoAds()
	{
		OpenPopup(Popup_NoAds);
		Popup_NoAds.GetComponent<UIPopup_NoAds>().SetInfo();
	}

	/// <summary>
	/// A type of 0 shows the chest tab; any other value shows the card tab.
	/// </summary>
	public void OpenPopup_ChestShop(int type)
	{
		OpenPopup(Popup_ChestShop);
		if (type == 0)
			Popup_ChestShop.GetComponent<UIPopup_ChestShop>().OnChest();
		else
			Popup_ChestShop.GetComponent<UIPopup_ChestShop>().OnCard();
	}

	public void OpenPopup_GameResult(GameResultInfo resultInfo)
	{
		OpenPopup(Popup_GameResult);
		Popup_GameResult.GetComponent<UIPopup_GameResult>().SetInfo(resultInfo);
	}

	/// <summary>
	/// The gold/gem popup stays disabled from here until the chest animation reports completion. If
	/// the chest shop is the top popup, it is only deactivated, not popped. It therefore stays in
	/// the stack under the chest-open popup and reappears in the completion callback, before the
	/// caller's callback runs.
	/// </summary>
	public void OpenPopup_ChestOpen(FindChestResult ItemInfo, Action finishCallback = null)
	{
		MonoBehaviourSingleton<UIManager>.instance.SetEnableGoldGemPopup(false);

		// ChestShop에서 열었을 경우
		bool shopHidden = false;
		if (openPopups.Count > 0 && openPopups[openPopups.Count - 1].popup == Popup_ChestShop)
		{
			Popup_ChestShop.SetActive(false);
			shopHidden = true;
		}
		OpenPopup(Popup_ChestOpen);
		Popup_ChestOpen.GetComponent<UIPopup_ChestOpen>().OpenChest(ItemInfo, () =>
		{
			if(shopHidden) Popup_ChestShop.SetActive(true);

			if (finishCallback != null)
				finishCallback();

			MonoBehaviourSingleton<UIManager>.instance.SetEnableGoldGemPopup(true);
		});
	}

    public void OpenPopup_ChestOpen2(FindChestList reward, GameObject chest, Action finishCallback = null)
    {
        OpenPopup(Popup_ChestOpen2);
        Popup_ChestOpen2.GetComponent<UIPopup_ChestOpen2>().Open(reward, () =>
        {
            if (finishCallback != null)
                finishCallback();
        });
    }

    public GameObject GetChestOpen2RewardItem()
    {
        return Popup_ChestOpen2.GetComponent<UIPopup_ChestOpen2>().GetRewardItem();
    }

    /// <summary>
    /// Hides and restores the chest shop the same way as OpenPopup_ChestOpen, but leaves the
    /// gold/gem popup setting unchanged.
    /// </summary>
    public void OpenPopup_CardOpen(FindChestInfo ItemInfo, Action finish)
	{
		// ChestShop에서 열었을 경우
		bool shopHidden = false;
		if (openPopups.Count > 0 && openPopups[openPopups.Count - 1].popup == Popup_ChestShop)
		{
			Popup_ChestShop.SetActive(false);
			shopHidden = true;
		}
		OpenPopup(Pop_BuyCardItem);
		Pop_BuyCardItem.GetComponent<UIPopup_BuyCardItem>().OpenCard(ItemInfo, () =>
		{ 
			if (shopHidden) Popup_ChestShop.SetActive(true);

			if (finish != null)
				finish();
		});
	}

	public void OpenPopup_Upgrade(int upgradeType, int upgradeItem)
	{
		OpenPopup(Pop_Upgrade);
		Pop_Upgrade.GetComponent<UIPopup_Upgrade>().OpenPopup(upgradeType, upgradeItem);
	}

	public void OpenPopup_Notice(UIPopupOKStype type, int stringCode, Action<int> callback = null)
	{
		OpenPopup(Pop_Notice);
		Pop_Notice.GetComponent<UIPopup_Notice>().Open(type, stringCode, callback);
	}

	public void OpenPopup_Probabilities()
	{
		OpenPopup(Pop_Probabilities);
	}

	public void OpenPopup_Ranking()
	{
		OpenPopup(Pop_Rank);
		Pop_Rank.GetComponent<UIPopup_Ranking>().ShowRankData();
	}

	public void OpenPopup_ChangeNickName()
	{
		OpenPopup(Pop_ChangeNickName);
		Pop_ChangeNickName.GetComponent<UIPopup_ChangeNickName>().Open();
	}

	public void OpenPopup_NewSeason(int rank)
	{
		OpenPopup(Pop_NewSeason);
		Pop_NewSeason.GetComponent<UIPopup_NewSeason>().Open(rank);
	}

	public void OpenPopup_TrainingCharacterSelect(int slotNo)
	{
		OpenPopup(Pop_TrainingCharacterSelect);
		Pop_TrainingCharacterSelect.GetComponent<UIPopup_TrainingCharacterSelect>().Open(slotNo);
	}

	public void OpenPopup_TrainingDouble(int slotNo)
	{
		OpenPopup(Pop_TrainingDouble);
		Pop_TrainingDouble.GetComponent<UIPopup_TrainingDouble>().Open(slotNo);
	}

	public void OpenPopup_TrainingRewardInfo(int slotNo, int gold, int gem)
	{
		OpenPopup(Pop_IdleReward);
		Pop_IdleReward.GetComponent<UIPopup_IdleRewardInfo>().Open(slotNo, gold, gem);
	}

	public void OpenPopup_CardRefresh(Action<int> result)
	{
		OpenPopup(Pop_CardRefresh);
		Pop_CardRefresh.GetComponent<UIPopup_CardRefresh>().Open(result);
	}

	/// <summary>
	/// The gold/gem state is read before the caller hands the popup its data, so the snapshot holds
	/// what was visible underneath the popup.
	/// </summary>
	private void OpenPopup(GameObject popup)
	{
		PopupBG.SetActive(true);
		popup.SetActive(true);

		OpenPopupInfo popupInfo = new OpenPopupInfo();
		popupInfo.popup = popup;
		// Show-state indexes 0, 1 and 2 are stored as rank, gold and gem, matching the argument
		// order ClosePopup later passes to Show.
		popupInfo.rankUI = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetShowState(0);
		popupInfo.goldUI = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetShowState(1);
		popupInfo.gemUI = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetShowState(2);
		popupInfo.goldgemEnable = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetEnable();
		openPopups.Add(popupInfo);

		// SetSiblingIndex with the child count moves an object to the last slot. Moving the
		// background first and the popup second leaves the popup drawn above the background and
		// above every earlier popup.
		PopupBG.transform.SetSiblingIndex(gameObject.transform.childCount);
		popup.transform.SetSiblingIndex(gameObject.transform.childCount);

		// The video banner is hidden while any popup is up; BannerManager may not exist yet, so it
		// is checked first.
		if (MonoBehaviourSingleton<BannerManager>.IsInstance())
		{
			MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner(false);
		}

		// On the main page, opening a popup switches the lobby stage to 0 and hides the stage
		// list; closing the last popup reverses both.
		if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_Main)
		{
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(0);
			MonoBehaviourSingleton<UIManager>.instance.GetMainUI.GetStageList.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns true when a popup was closed or a back press was swallowed, and false only when the
	/// stack was already empty.
	/// </summary>
	public bool ClosePopup(bool backButton = false)
	{
		OpenPopupInfo popupInfo = null;
		// 팝업창 닫기
		bool ret = false;
		if (openPopups.Count > 0)
		{
			// The back button is ignored while a chest-open, card or upgrade popup is on top. True
			// is still returned so the caller treats the press as handled while the popup stays
			// open.
			if (backButton)
			{
				if (openPopups[openPopups.Count - 1].popup == Popup_ChestOpen ||
				openPopups[openPopups.Count - 1].popup == Popup_ChestOpen2 ||
				openPopups[openPopups.Count - 1].popup == Pop_BuyCardItem ||
				openPopups[openPopups.Count - 1].popup == Pop_Upgrade)
				{
					return true;
				}
			}

			// The entry is removed before UIPopup.ClosePopup runs, so code reached from that call
			// already sees the stack without it. Each managed popup object needs a UIPopup-derived
			// component for this lookup.
			popupInfo = openPopups[openPopups.Count - 1];

			UIPopup popup = openPopups[openPopups.Count - 1].popup.GetComponent<UIPopup>();
			openPopups.RemoveAt(openPopups.Count-1);
			popup.ClosePopup();
			popup.gameObject.SetActive(false);
			ret = true;
		}
		else
		{
			ret = false;
		}

		if (openPopups.Count > 0)
		{
			// The background is placed one sibling slot before the oldest popup still open.
			int index = openPopups[0].popup.transform.GetSiblingIndex();
			PopupBG.transform.SetSiblingIndex(index - 1);

			// Reapplies the snapshot taken when the closed popup opened, returning the bar to how
			// it looked before that popup appeared.
			if (popupInfo != null)
			{
				MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(popupInfo.rankUI, popupInfo.goldUI, popupInfo.gemUI);
				MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(popupInfo.goldgemEnable);
			}
		}
		else
		{
			// Also reached when the stack was already empty, so calling ClosePopup with nothing
			// open still hides the background, resets the gold/gem bar and restores the banner and
			// lobby stage.
			PopupBG.SetActive(false);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true, true);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);

			if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_Main)
			{
				if (MonoBehaviourSingleton<BannerManager>.IsInstance())
				{
					MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner(true);
				}

				MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(1);
				MonoBehaviourSingleton<UIManager>.instance.GetMainUI.GetStageList.gameObject.SetActive(true);
			}
		}

		return ret;
	}

	/// <summary>
	/// Enabling starts a 20-second timer that hides the overlay if nothing disables it first. Each
	/// enable stops the earlier timer, so the 20 seconds count from the latest call. Disabling
	/// stops the timer and hides the overlay at once.
	/// </summary>
	public void ShowLoadingUI(bool enable)
	{
		if (enable)
		{
			if (loadingCo != null)
				StopCoroutine(loadingCo);

			loadingCo = StartCoroutine(ShowWait(20f, ()=> { Pop_Loading.SetActive(false); }));
		}
		else
		{
			if (loadingCo != null)
				StopCoroutine(loadingCo);
		}

		Pop_Loading.SetActive(enable);
	}

	public void UpdateRankMyInfo(string userKey)
	{
		Pop_Rank.GetComponent<UIPopup_Ranking>().UpdateMyInfo(userKey);
	}

	/// <summary>
	/// Forwards the message to every open popup, from the oldest to the topmost.
	/// </summary>
	public void OnMessage(UIMessage message)
	{
		for(int i = 0; i < openPopups.Count; i++)
			openPopups[i].popup.GetComponent<UIPopup>().OnMessage(message);
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so the wait stretches with Time.timeScale and never ends
	/// while it is 0.
	/// </summary>
	private IEnumerator ShowWait(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}
}
