/*
 * Shows up to ten reward cards from a chest and lets the player pick a limited number of them,
 * plus one extra pick after a successful reward video. Open resets the cards and counters and
 * spawns the chest. Picks arrive through SelectItem, called directly or from a SelectChestItem UI
 * message, and reaching the allowed count shows the skip and ad buttons. OnShowAds switches to ad
 * mode on a successful video, and the next pick closes the popup after a short delay. ClosePopup
 * destroys the chest and runs the finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_ChestOpen2 : UIPopup
{
	[SerializeField]
	private GameObject goods;

	[SerializeField]
	private GameObject itemParent;

	[SerializeField]
	private GameObject item;

	[SerializeField]
	private GameObject buttonSkip;

	[SerializeField]
	private GameObject buttonAds;

	[SerializeField]
	private Text textOpenCount;

	[SerializeField]
	private GameObject bonusText;

	private GameObject createGoods;

	private List<UIItem_ChestReward> itemList = new List<UIItem_ChestReward>();

	private int pickEnableCount;

	private int pickCount;

	private int adsPickCount;

	private bool showAdsMode;

	private Action closePopup;

	/// <summary>
	/// Ten cards are built once and reused by every Open, which is why Open caps the shown rewards
	/// at ten. The listener added here is removed in OnDestroy.
	/// </summary>
	public void Awake()
	{
		for (int i = 0; i < 10; i++)
		{
			GameObject card = UnityEngine.Object.Instantiate(item);
			card.transform.SetParent(itemParent.transform);
			card.transform.localPosition = Vector3.zero;
			card.transform.localScale = Vector3.one;
			card.SetActive(false);
			itemList.Add(card.GetComponent<UIItem_ChestReward>());
		}
		Immortal<UIMessageProcess>.instance.AddListener(ProcessMessage);
	}

	private void OnDestroy()
	{
		// Removes the listener only while the message process still exists.
		if (Immortal<UIMessageProcess>.CheckInstance())
		{
			Immortal<UIMessageProcess>.instance.RemoveListener(ProcessMessage);
		}
	}

	public void Open(FindChestList reward, Action finish)
	{
		closePopup = finish;
		for (int i = 0; i < itemList.Count; i++)
		{
			itemList[i].gameObject.SetActive(false);
		}
		// Rewards beyond the tenth are not shown, and cards past the reward count stay hidden.
		for (int j = 0; j < Mathf.Min(10, reward.list.Count); j++)
		{
			itemList[j].gameObject.SetActive(true);
			itemList[j].SetInfo(j, reward.list[j]);
		}
		pickCount = 0;
		pickEnableCount = reward.pickCount;
		adsPickCount = reward.adsPickCount;
		showAdsMode = false;
		buttonSkip.SetActive(false);
		buttonAds.SetActive(false);
		textOpenCount.text = "0/" + pickEnableCount;
		bonusText.SetActive(false);
		if (createGoods != null)
		{
			UnityEngine.Object.Destroy(createGoods);
			createGoods = null;
		}
		createGoods = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(MonoBehaviourSingleton<UIGoodsList>.instance.goodsPath + reward.goods));
		createGoods.SetActive(true);
		createGoods.transform.SetParent(goods.transform);
		createGoods.transform.localPosition = Vector3.zero;
		createGoods.transform.localScale = Vector3.one;
		createGoods.GetComponent<Animation>().Play("UI_Goods_Chest_Free_Open_01");
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
		// In the tutorial, the chest open clip is allowed to finish before the tutorial manager is
		// told to select the reward.
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			float length = createGoods.GetComponent<Animation>()["UI_Goods_Chest_Free_Open_01"].length;
			StartCoroutine(ShowWait(length, delegate
			{
				MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.SelectChestReward();
			}));
		}
	}

	/// <summary>
	/// Tutorial mode selects the card and closes after 2 seconds, and ad mode allows one more pick
	/// and closes after 1.5 seconds. Otherwise picks count up to pickEnableCount and further calls
	/// are ignored. With pickEnableCount 2, the second pick shows "2/2" and the skip button, and
	/// the ad button only if adsPickCount is above 0.
	/// </summary>
	public void SelectItem(int index)
	{
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			itemList[index].Select();
			StartCoroutine(ShowWait(2f, delegate
			{
				OnClose();
			}));
		}
		else if (showAdsMode)
		{
			showAdsMode = false;
			itemList[index].Select();
			StartCoroutine(ShowWait(1.5f, delegate
			{
				OnClose();
			}));
		}
		else if (pickCount < pickEnableCount)
		{
			pickCount++;
			itemList[index].Select();
			textOpenCount.text = pickCount + "/" + pickEnableCount;
			if (pickCount == pickEnableCount)
			{
				if (adsPickCount > 0)
				{
					buttonAds.SetActive(true);
				}
				else
				{
					buttonAds.SetActive(false);
				}
				buttonSkip.SetActive(true);
				for (int i = 0; i < itemList.Count; i++)
				{
					itemList[i].ShowSelect(false);
				}
			}
		}
	}

	public void OnShowAds()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
		// A click while the ad button is hidden does nothing beyond the click sound.
		if (!buttonAds.activeSelf)
		{
			return;
		}
		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_OpenChestMore");
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);
		MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(AdsType.shopChest, delegate(int adsResult)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
			// Only result 1 grants the bonus pick; any other result shows the ad button again so
			// the player can retry.
			if (adsResult == 1)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_OpenChestMoreFinish");
				textOpenCount.text = "";
				buttonAds.SetActive(false);
				bonusText.SetActive(true);
				buttonSkip.SetActive(false);
				for (int i = 0; i < itemList.Count; i++)
				{
					itemList[i].ShowSelect(true);
				}
				showAdsMode = true;
			}
			else
			{
				buttonAds.SetActive(true);
			}
		});
	}

	public void ProcessMessage(UIMessage message)
	{
		// Messages are ignored while the popup is inactive.
		if (!base.gameObject.activeSelf)
		{
		}
		else if (message.messageID == UIMessageDefine.SelectChestItem)
		{
			SelectItem(message.param1);
		}
	}

	public void OnClose()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick();
		OnClosePopup();
	}

	public override void ClosePopup()
	{
		if (createGoods != null)
		{
			UnityEngine.Object.Destroy(createGoods);
			createGoods = null;
		}
		if (closePopup != null)
		{
			closePopup();
		}
	}

	private IEnumerator ShowWait(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	/// <summary>
	/// Returns the first card, whether or not it is shown.
	/// </summary>
	public GameObject GetRewardItem()
	{
		return itemList[0].gameObject;
	}
}
