/*
 * Shows a rewarded-ad offer that steps through a reward table. The user's rotate-ad state picks
 * the current reward entry, its goods icon and amount are drawn, and either the claim button
 * appears or a countdown runs until it can. Claiming plays a reward video. Only a successful
 * result grants gold, gems or a chest popup, moves to the next reward number with wraparound, and
 * calls SetInfo again to draw the next entry. SetInfo, OnGetItem and the countdown coroutine share
 * the timer handle and the showAdsFlag guard.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIRotationAd : MonoBehaviour
{
    [SerializeField]
    GameObject Goods;
    
    [SerializeField]
    GameObject ButtonClaim;
    [SerializeField]
    GameObject Disable;

    [SerializeField]
    Text Amount;
    [SerializeField]
    Text RemainTime;


    /// <summary>
    /// Remaining wait in seconds, kept as a float so StartWait can subtract fractional game-time
    /// deltas each step.
    /// </summary>
    float waitTimesecond;
    /// <summary>
    /// Set by OnApplicationPause to the current time when the app is paused.
    /// </summary>
    double pauseTime;
    /// <summary>
    /// Set by OnApplicationPause on resume to how long the app was paused.
    /// </summary>
    double pausedTime;

    /// <summary>
    /// Goods object built by SetInfo for the current reward; GetReward passes it to the chest-open
    /// popup.
    /// </summary>
    GameObject createGoods;

    /// <summary>
    /// True while a reward video is in progress, so a second tap cannot start another video;
    /// cleared in the video callback and by SetInfo.
    /// </summary>
    bool showAdsFlag = false;

    /// <summary>
    /// Handle of the running countdown, so SetInfo can stop it before starting a new one.
    /// </summary>
    Coroutine timer;

	// Use this for initialization
	void Start ()
    {
        
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    void OnEnable()
    {
        // SetInfo reads tables and user data, so a panel enabled before the game manager is ready
        // is left as it is.
        if (MonoBehaviourSingleton<GameManager>.instance.InitReady == false)
            return;

        SetInfo();
    }

    /// <summary>
    /// Returns without changing the UI when there is no rotate-ad info or the reward number is not
    /// in the table, so the earlier state stays on screen.
    /// </summary>
    public void SetInfo()
    {
        UserRotateAdInfo info = Immortal<UserDataManager>.instance.GetRotateAdInfo();
        if (info == null)
            return;
        
        if(!MonoBehaviourSingleton<TableManager>.instance.RotationAdRewardList.ContainsKey(info.rewardNo))
            return;

        TableRotationAdRewardInfo rInfo = MonoBehaviourSingleton<TableManager>.instance.RotationAdRewardList[info.rewardNo];
        
        createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, rInfo.Goods);

        // Remaining time is start + wait - now. For example, start 1000, wait 600 and now 1300
        // give 300 seconds and a countdown, while now 1700 gives -100 and the claim button.
        int remainSeconds = info.startTime + rInfo.WaitTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();

        Amount.text = "x" + rInfo.Amount.ToString();

        if(remainSeconds <= 0)
        {
            ButtonClaim.SetActive(true);
            Disable.SetActive(false);
        }
        else
        {
            ButtonClaim.SetActive(false);
            Disable.SetActive(true);

            // Stops any earlier countdown so that two coroutines never write RemainTime or toggle
            // the buttons at the same time.
            if (timer != null)
                StopCoroutine(timer);

            timer = StartCoroutine(StartWait(remainSeconds));
        }

        showAdsFlag = false;
    }

    public void OnGetItem()
    {
        // When offline, notice 430 is shown and the method returns before the flag is set, so the
        // user can tap again.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430, null);
            return;
        }

        if (showAdsFlag)
            return;

        showAdsFlag = true;

        MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_RotateRewardStart");

        MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(AdsType.rotateReward, (adsResult) =>
        {
			// The flag is cleared for every result, but the reward is granted only when the result
			// is 1.
			showAdsFlag = false;

            if(adsResult == 1)
            {
                MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_RotateRewardFinish");
                GetReward();
            }
        });
    }

    void GetReward()
    {
        // Reads the same state SetInfo drew, so the reward matches the entry on screen.
        UserRotateAdInfo info = Immortal<UserDataManager>.instance.GetRotateAdInfo();
        TableRotationAdRewardInfo rInfo = MonoBehaviourSingleton<TableManager>.instance.RotationAdRewardList[info.rewardNo];
        int nextNo;

        if (rInfo.ItemType == GameObjectType.gold)
        {
            Immortal<UserDataManager>.instance.AddGold(rInfo.Amount);            
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(rInfo.Amount);
        }
        else if (rInfo.ItemType == GameObjectType.gem)
        {
            Immortal<UserDataManager>.instance.AddGem(rInfo.Amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(rInfo.Amount);
        }
        else if(rInfo.ItemType == GameObjectType.chest)
        {
            // A chest reward opens the chest popup only when the chest entry exists. Its list
            // comes from OpenChest2 and its pick counts come from the chest table.
            TableChestInfo cInfo = MonoBehaviourSingleton<TableManager>.instance.GetChestInfo(rInfo.Item);            

            if(cInfo != null)
            {
                FindChestList data = new FindChestList();
                data.list = MonoBehaviourSingleton<TableManager>.instance.OpenChest2(rInfo.Item, 0);
                data.pickCount = cInfo.pickCount;
                data.adsPickCount = cInfo.adsPickCount;
                data.goods = cInfo.goods;

                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestOpen2(data, createGoods, null);
            }
        }

        // Advances with wraparound, which treats reward numbers as running from 1 to the table
        // count. With 5 entries, reward 5 gives 6, which is greater than 5, so it becomes 1.
        nextNo = rInfo.RewardNo + 1;
        if(nextNo > MonoBehaviourSingleton<TableManager>.instance.RotationAdRewardList.Count)
        {
            nextNo = 1;
        }

        // The next number is saved first so that the SetInfo call below reads and draws the new
        // entry.
        Immortal<UserDataManager>.instance.SetRotateAdInfo(nextNo);

        SetInfo();
    }

    IEnumerator StartWait(int waitTime)
    {
        waitTimesecond = waitTime;

        // Splits the seconds into HH:MM:SS; 3725 seconds shows as 01:02:05.
        int hour = (int)(waitTimesecond / 3600);
        int min = (int)((waitTimesecond % 3600) / 60);
        int sec = (int)(waitTimesecond % 60);

        RemainTime.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);

        int shownSeconds = waitTime;

        // Counts down by the time that actually passed, measured with GetGameTime, so a slow step
        // still subtracts the real elapsed time.
        float lastGameTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

        do
        {
            yield return new WaitForSeconds(0.0166666f);

            float deltaTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - lastGameTime;
            lastGameTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();

            waitTimesecond -= deltaTime;

            // The text is redrawn only when the whole-second value changes, not on every step.
            if ((int)waitTimesecond != shownSeconds)
            {
                hour = (int)(waitTimesecond / 3600);
                min = (int)((waitTimesecond % 3600) / 60);
                sec = (int)(waitTimesecond % 60);

                RemainTime.text = string.Format("{0:D2}", hour) + ":" + string.Format("{0:D2}", min) + ":" + string.Format("{0:D2}", sec);
            }

            // The loop ends once fewer than one whole second remains, because the cast truncates
            // toward zero.
            shownSeconds = (int)waitTimesecond;
        }
        while (shownSeconds > 0);

        // Waits briefly after the last second, then turns the claim button on.
        yield return new WaitForSeconds(0.1f);

        ButtonClaim.SetActive(true);
        Disable.SetActive(false);
    }

    void OnApplicationPause(bool pause)
    {
        if(pause == false)
        {
            pausedTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() - pauseTime;
        }
        else
        {
            pauseTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
        }
    }
}
