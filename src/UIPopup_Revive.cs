/*
 * Runs the revive offer. SetInfo shows an ad button for type 0 or a gem button for any other type,
 * then starts a three-second countdown gauge. Watching a reward video or paying gems closes the
 * popup and calls the stored callback with 1. Letting the gauge run out calls it with 0. The
 * reviveGaugeActive, openShopPopup and showAdsFlag flags are shared between the button handlers
 * and the coroutine, and they pause the countdown during an ad or a visit to the shop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Revive : MonoBehaviour
{

	[SerializeField] GameObject buttomAds;
	[SerializeField] GameObject buttomGem;
	[SerializeField] Text price;
	[SerializeField] Image gauge;

	private int selectType;
	/// <summary>
	/// Receives 1 when the player revives and 0 when the countdown expires. It may be null, so
	/// every call site checks it first.
	/// </summary>
	private System.Action<int> actionReviveResult;
	bool reviveGaugeActive;
	bool openShopPopup;
	bool showAdsFlag;

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Resets every flag before starting the coroutine, so a reused popup begins with a running
	/// gauge and no ad pending.
	/// </summary>
	public void SetInfo(int type, System.Action<int> result)
    {
		selectType = type;
		actionReviveResult = result;
		reviveGaugeActive = true;
		openShopPopup = false;
		showAdsFlag = false;


		if (type == 0)
        {
			buttomAds.SetActive(true);
			buttomGem.SetActive(false);
		}
        else
        {
			MonoBehaviourSingleton<UIManager>.instance.ShowGoldGem(true);
			buttomAds.SetActive(false);
			buttomGem.SetActive(true);

			price.text = MonoBehaviourSingleton<GameConfig>.instance.GetReviveNeedGem.ToString();
		}

		StartCoroutine(ShowRevivePopup());
	}

	public void OnRevive()
    {
		if(selectType == 0)
        {
			ShowAds();
        }
        else
        {
			// With too few gems the countdown is paused and the shop opened. ShowRevivePopup
			// resumes the countdown once the shop is closed.
			if(Immortal<UserDataManager>.instance.GetGem() < MonoBehaviourSingleton<GameConfig>.instance.GetReviveNeedGem)
            {
				reviveGaugeActive = false;
				openShopPopup = true;
			

				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)ItemPriceType.gem);

				return;
			}

			Immortal<UserDataManager>.instance.UseGem(MonoBehaviourSingleton<GameConfig>.instance.GetReviveNeedGem);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(-MonoBehaviourSingleton<GameConfig>.instance.GetReviveNeedGem);

			// Closing deactivates the game object, which in Unity stops the countdown coroutine,
			// so the timeout callback with 0 does not fire as well.
			ClosePopup();

			if (actionReviveResult != null)
				actionReviveResult(1);
			MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Revive_Gem");
		}
    }

	/// <summary>
	/// Counts down three seconds by adding the TimeManager scaled-time difference on each tick, at
	/// roughly 60 ticks a second. The fill is (3 - waitTime) / 3, so at waitTime 1.5 the gauge is
	/// half full.
	/// </summary>
	IEnumerator ShowRevivePopup()
    {
		float waitTime = 0;
		float time = 3.0f;
		float fill = 1.0f;

		gauge.fillAmount = 1.0f;
		gauge.GetComponent<TweenCurveUIColor>().curveSpeed = 1.0f / time;
		gauge.GetComponent<TweenCurveUIColor>().Play(true);


		float checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();
		while (true)
		{
			yield return new WaitForSeconds(0.016666f);

			float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime() - checkTime;
			checkTime = MonoBehaviourSingleton<TimeManager>.instance.GetScaledGameTime();

			if (!reviveGaugeActive)
            {
				if(openShopPopup)
                {
					if (MonoBehaviourSingleton<UIManager>.instance.GetPopup.IsOpenPopupShop() == false)
					{
						// Coming back from the shop restarts the full three seconds instead of
						// continuing where the gauge stopped.
						waitTime = 0;
						reviveGaugeActive = true;
						openShopPopup = false;
						gauge.GetComponent<TweenCurveUIColor>().Stop(false);
						gauge.GetComponent<TweenCurveUIColor>().Play(true);
					}
				}
			}
            else
            {
				waitTime += deltaTime;
				fill = (time - waitTime) / time;

				gauge.fillAmount = fill;

				if (waitTime >= time)
				{
					break;
				}
			}
		}

		ClosePopup();

		if (actionReviveResult != null)
			actionReviveResult(0);
	}

	private void ShowAds()
    {
		// Ignores repeated taps while a video is already requested.
		if(showAdsFlag)
        {
			return;
        }

		showAdsFlag = true;
		reviveGaugeActive = false;

		string reviveType = "";

		AdsType type = AdsType.gameReviveBattle;
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
        {
			type = AdsType.gameReviveBattle;
			reviveType = "_Battle";
		}
        else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
        {
			type = AdsType.gameReviveTag;
			reviveType = "_TagMatch";
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			type = AdsType.gameReviveWorldTour;
			reviveType = "_WorldTour";
		}
		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_ReviveStart" + reviveType);
		MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(type, delegate (int adsResult)
		{
			showAdsFlag = false;

			if (adsResult == 1)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_ReviveEnd" + reviveType);
				ClosePopup();

				if (actionReviveResult != null)
					actionReviveResult(1);
			}
			else
            {
				// A failed or skipped video resumes the gauge from where it paused, because
				// waitTime is not reset here.
				reviveGaugeActive = true;
			}
		});
    }

	/// <summary>
	/// Turns off the gold/gem display only when selectType is 1, then deactivates the popup.
	/// </summary>
	private void ClosePopup()
	{
		if (selectType == 1)
		{
			MonoBehaviourSingleton<UIManager>.instance.ShowGoldGem(false);
		}

		gameObject.SetActive(false);
	}
};
