/*
 * Shows three daily missions, how many of them are complete out of three, and a claim button for
 * the completion reward. SetInfo reads the user's daily mission record and its reward row, then
 * passes each mission entry to its UIMissionInfo. It rebuilds the reward icon only when needed and
 * sets the progress or claim state. CheckAllComplete repeats only the progress step. OnClaim
 * grants the reward and puts the view back to 0/3. StartWait(Text) starts one countdown to the
 * next day; the coroutine sends the remaining time to all three missions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_DailyMission : UIPopup
{
	[SerializeField] UIMissionInfo Mission01;
	[SerializeField] UIMissionInfo Mission02;
	[SerializeField] UIMissionInfo Mission03;
	[SerializeField] GameObject Goods;
	[SerializeField] GameObject ButtonClaim;
	[SerializeField] GameObject Progress;
	[SerializeField] Image RewardType;
	[SerializeField] Text RewardAmount;
	[SerializeField] Text ProgressText;
	[SerializeField] Image ProgressGuage;

	/// <summary>
	/// This flag is set only when three missions are complete, and it is the gate for OnClaim.
	/// </summary>
	bool completeAllStep = false;

	bool startTimer = false;
	float waitTimesecond = 0;
	double pauseTime = 0;
	double pausedTime = 0;

	/// <summary>
	/// This is the reward icon object that SetGoodsItem created. It is passed to the chest-open
	/// popup when a chest is claimed.
	/// </summary>
	GameObject createGoods = null;

	void Start ()
	{
		
	}

	void Update ()
	{

	}
	public void SetInfo()
    {
		// Clearing the flag lets the next StartWait(Text) call start a new countdown coroutine.
		startTimer = false;
		// Its result decides below whether the reward icon is rebuilt.
		bool newMission = Immortal<UserDataManager>.instance.CheckNewDailyMission();
		UserDailyMissionInfo info = Immortal<UserDataManager>.instance.GetDailyMissionInfo();
		TableDailyMissionInfo table = MonoBehaviourSingleton<TableManager>.instance.GetCompleteMissionInfo(info.completeMissionNo);

		// The record holds exactly three mission entries, at indexes 0 to 2, one for each display.
		Mission01.SetInfo(this, 0, info.missionInfo[0]);
		Mission02.SetInfo(this, 1, info.missionInfo[1]);
		Mission03.SetInfo(this, 2, info.missionInfo[2]);

		// The icon is created again only for a new mission set, or when the Goods container has no
		// child yet.
		if (newMission || Goods.transform.childCount == 0)
		{
			createGoods = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, table.Goods);
		}

		// Once the completion reward has been claimed, the view shows 0/3 with no claim button,
		// whatever the mission states are.
		if (Immortal<UserDataManager>.instance.IsFinishCompletMission())
        {
			ButtonClaim.SetActive(false);
			this.Progress.SetActive(true);
			ProgressText.text = "0/3";
			ProgressGuage.fillAmount = 0;
		}
		else
        {
			int completedCount = 0;
			for(int i = 0; i < info.missionInfo.Length; i ++)
            {
				if (info.missionInfo[i].State == (int)UserDailyMissionState.complet)
					completedCount++;
			}
			ProgressText.text = completedCount + "/3";
			// The division uses floats, so two completed missions give a fill of about 0.667.
			ProgressGuage.fillAmount = completedCount / 3f;

			if (completedCount == 3)
			{
				completeAllStep = true;
				ButtonClaim.SetActive(true);
				this.Progress.SetActive(false);
			}
			else
			{
				completeAllStep = false;
				ButtonClaim.SetActive(false);
				this.Progress.SetActive(true);
			}
		}

		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
	}

	public void OnClaim()
    {
		// Claiming is allowed only after SetInfo or CheckAllComplete has counted three completed
		// missions.
		if (!completeAllStep)
			return;

		UserDailyMissionInfo info = Immortal<UserDataManager>.instance.GetDailyMissionInfo();
		TableDailyMissionInfo table = MonoBehaviourSingleton<TableManager>.instance.GetCompleteMissionInfo(info.completeMissionNo);

		// The record is marked finished before the reward is granted.
		Immortal<UserDataManager>.instance.finishCompletMission();

		if(table.ItemType == GameObjectType.gold)
        {
			Immortal<UserDataManager>.instance.AddGold(table.Amount);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(table.Amount);
        }
		else if (table.ItemType == GameObjectType.gem)
		{
			Immortal<UserDataManager>.instance.AddGem(table.Amount);
			MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(table.Amount);
		}
		else if (table.ItemType == GameObjectType.chest)
		{
			TableChestInfo chestInfo = MonoBehaviourSingleton<TableManager>.instance.GetChestInfo(table.Item);
			if(chestInfo != null)
            {
				FindChestList result = new FindChestList();
				// A chest reward is rolled here and shown in the chest-open popup, together with
				// the reward icon object.
				result.list = MonoBehaviourSingleton<TableManager>.instance.OpenChest2(table.Item, 0);
				result.pickCount = chestInfo.pickCount;
				result.adsPickCount = chestInfo.adsPickCount;
				result.goods = chestInfo.goods;
				MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestOpen2(result, createGoods, null);
			}
		}

		// This resets the view to the same state SetInfo shows for a reward that has already been
		// claimed.
		ButtonClaim.SetActive(false);
		Progress.SetActive(true);
		ProgressText.text = "0/3";
		ProgressGuage.fillAmount = 0;

		UIMessage msg = new UIMessage();
		msg.messageID = UIMessageDefine.DisableMissionNotify;
		// Sends a UI message so that other UI can turn off the mission notification.
		Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
	}

	public void CheckAllComplete()
	{
		UserDailyMissionInfo info = Immortal<UserDataManager>.instance.GetDailyMissionInfo();
		int completedCount = 0;
		for (int i = 0; i < info.missionInfo.Length; i++)
		{
			if (info.missionInfo[i].State == (int)UserDailyMissionState.complet)
				completedCount++;
		}
		ProgressText.text = completedCount + "/3";
		ProgressGuage.fillAmount = completedCount / 3f;

		if (completedCount == 3)
		{
			completeAllStep = true;
			ButtonClaim.SetActive(true);
			this.Progress.SetActive(false);
		}
		else
		{
			completeAllStep = false;
			ButtonClaim.SetActive(false);
			this.Progress.SetActive(true);
		}
	}

	public void StartWait(Text remainTime)
    {
		// The first call only starts the countdown and leaves remainTime as it is. Later calls
		// write the shared remaining seconds into the given Text as HH:MM:SS.
		if (!startTimer)
		{
			startTimer = true;
			StartCoroutine(StartWait(MonoBehaviourSingleton<TimeManager>.instance.GetNextDayRemainTime()));
		}
		else
        {
			int hour = (int)waitTimesecond / 3600;
			int minute = ((int)waitTimesecond % 3600) / 60;
			int second = (int)waitTimesecond % 60;
			remainTime.text = string.Format("{0:D2}", hour) + ":"
								+ string.Format("{0:D2}", minute) + ":"
								+ string.Format("{0:D2}", second);

		}
	}

	IEnumerator StartWait(int waitTime)
    {
		// This is kept in a field so that StartWait(Text) can read the same remaining time while
		// the coroutine runs.
		waitTimesecond = waitTime;

		int hour = (int)waitTimesecond / 3600;
		int minute = ((int)waitTimesecond % 3600) / 60;
		int second = (int)waitTimesecond % 60;
		string remainTimeStr = string.Format("{0:D2}", hour) + ":"
								+ string.Format("{0:D2}", minute) + ":"
								+ string.Format("{0:D2}", second);
		Mission01.SetWaitTimer(remainTimeStr);
		Mission02.SetWaitTimer(remainTimeStr);
		Mission03.SetWaitTimer(remainTimeStr);

		int currentTime = waitTime;
		float time =  MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		do
		{
			// Each tick takes off the game time that has passed. The texts are updated only when
			// the whole-second part changes.
			yield return new WaitForSeconds(0.0166666f);
			float deltaS = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime() - time;
			time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			waitTimesecond -= deltaS;
			if ((int)waitTimesecond != currentTime)
			{
				hour = (int)waitTimesecond / 3600;
				minute = ((int)waitTimesecond % 3600) / 60;
				second = (int)waitTimesecond % 60;
				remainTimeStr = string.Format("{0:D2}", hour) + ":"
								+ string.Format("{0:D2}", minute) + ":"
								+ string.Format("{0:D2}", second);
				Mission01.SetWaitTimer(remainTimeStr);
				Mission02.SetWaitTimer(remainTimeStr);
				Mission03.SetWaitTimer(remainTimeStr);
			}
			currentTime = (int)waitTimesecond;
		} while (currentTime > 0);

		// At the day rollover, the view is refreshed only if the completion reward was already
		// claimed.
		if (Immortal<UserDataManager>.instance.IsFinishCompletMission())
        {
			SetInfo();
		}
	}

	/// <summary>
	/// On pause, the current time is stored. On resume, the length of the pause is computed from
	/// that stored time and saved in pausedTime.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			pausedTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime() - pauseTime;
		}
		else
		{
			pauseTime = MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
		}
	}
}
