/*
 * Drives the left half of the lobby UI: ChangePage sets its panels for each lobby page, and
 * OnMessage reacts to UI messages about character selection, missions, chests, rank, nickname and
 * world tour rounds. Selection messages update the ready list and the playReady flag. OnStartPlay
 * checks that flag, or the ready count in tag match, before broadcasting SetCharacterList and
 * asking GameManager to start play. In tag match mode a cooldown computed on entering the page
 * blocks selection until the StartWait coroutine counts it down. The animated start button is
 * driven by one coroutine at a time, held in startButtonEnableCo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILobbyLeft : UILobby
{
	[SerializeField]
	private GameObject Main;

	[SerializeField]
	private GameObject Main_Setting;

	[SerializeField]
	private GameObject Main_DailyMission;

	[SerializeField]
	private GameObject Main_ChestShop;

	[SerializeField]
	private GameObject Main_ChestShopGoods;

	[SerializeField]
	private GameObject Main_RotationADS;

	[SerializeField]
	private UIScrollView_CharacterReady CharacterReadyList;

	[SerializeField]
	private GameObject Button_Start;

	[SerializeField]
	private GameObject Button_StartPlayAvailable;

	[SerializeField]
	private GameObject Button_StartPlayUnable;

	[SerializeField]
	private GameObject Side1;

	[SerializeField]
	private GameObject Side1_Back;

	[SerializeField]
	private GameObject Side3;

	[SerializeField]
	private Text TagMatchTitle;

	[SerializeField]
	private GameObject TagMatchRewardInfo;

	[SerializeField]
	private Text TagMatchReward;

	[SerializeField]
	private GameObject TagMatchRewardChest;

	[SerializeField]
	private Text TagMatchRewardChestAmount;

	[SerializeField]
	private GameObject TagMatchCoolTimeInfo;

	[SerializeField]
	private Text TagMatchCoolTime;

	[SerializeField]
	private UICharacterInfo CharacterInfo;

	[SerializeField]
	private UICharacterUpgradeInfo Side1_ButtonCharacterUpgrade;

	[SerializeField]
	private GameObject ChestShopEnable;

	[SerializeField]
	private GameObject DailyMissionEnable;

	[SerializeField]
	private UIRotationAd RotationAdReward;

	[SerializeField]
	private UILeftWorldTour Side4;

	[SerializeField]
	private Text MyRankText;

	[SerializeField]
	private GameObject NoRank;

	[SerializeField]
	private GameObject NickName;

	[SerializeField]
	private Text NickNameText;

	[SerializeField]
	private GameObject ButtonChangeNickname;

	[SerializeField]
	private GameObject Main_TrainingDouble;

	/// <summary>
	/// Running start-button animation coroutine, kept so that a newer show or hide request can stop
	/// the older one before it switches clips.
	/// </summary>
	private Coroutine startButtonEnableCo;

	/// <summary>
	/// Character index from the last CharacterInfo or SelectCharacterFromTraining message; used by
	/// the upgrade page and to refresh the info panel after an upgrade completes.
	/// </summary>
	private int currentSelectCharacterIdx;

	/// <summary>
	/// True while the start-play button is shown as available. It is reset on entering the main,
	/// character select and world tour character select pages, and OnStartPlay requires it in
	/// battle, 1on1 and world tour modes.
	/// </summary>
	private bool playReady;

	/// <summary>
	/// False while the tag match cooldown runs; in tag match mode, selection, unselection and
	/// StartPlayEnable messages are ignored until it turns true.
	/// </summary>
	private bool tagMatchPlayEnable;

	/// <summary>
	/// Set by SetChestShopInfo to 1 when the openable chest is number 0, otherwise 0; passed to the
	/// chest shop popup.
	/// </summary>
	private int chestEnableType;

	/// <summary>
	/// World tour round from the latest WorldTourRoundChange message, handed to GameManager when
	/// play starts in world tour mode.
	/// </summary>
	private int selectRound;

	private int currentChestNo = -1;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Hides the chest and mission notifiers until a page change recomputes them, then prepares the
	/// ready list and the world tour panel.
	/// </summary>
	public override void Init()
	{
		ChestShopEnable.SetActive(false);
		DailyMissionEnable.SetActive(false);
		CharacterReadyList.InitList();
		Side4.InitInfo();
	}

	/// <summary>
	/// Each case sets only the objects it names, and anything not listed keeps its state from the
	/// previous page, so a new panel needs its visibility decided in every case.
	/// </summary>
	public override void ChangePage(UIMain.UIPage page)
	{
		switch (page)
		{
		case UIMain.UIPage.page_Main:
			playReady = false;
			Main.SetActive(true);
			Main_Setting.SetActive(true);
			Main_DailyMission.SetActive(true);
			Main_ChestShop.SetActive(true);
			Main_RotationADS.SetActive(true);
			Main_TrainingDouble.SetActive(false);
			Side1.SetActive(false);
			Side3.SetActive(false);
			Side4.gameObject.SetActive(false);
			Button_Start.SetActive(false);
			Button_StartPlayAvailable.SetActive(false);
			Button_StartPlayUnable.SetActive(false);
			CharacterReadyList.ResetList();
			RotationAdReward.SetInfo();
			// The mission notifier shows whenever a claimable mission exists; OnMessage repeats
			// this check on UpdateMissionNotify.
			if (Immortal<UserDataManager>.instance.IsClaimEnableMission())
			{
				DailyMissionEnable.SetActive(true);
			}
			else
			{
				DailyMissionEnable.SetActive(false);
			}
			SetChestShopInfo();
			SetMyRank();
			SetNickNameInfo();
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(1);
			if (MonoBehaviourSingleton<BannerManager>.IsInstance())
			{
				MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner(true);
			}
			break;
		case UIMain.UIPage.page_CharacterSelect:
			playReady = false;
			Main.SetActive(false);
			Main_ChestShop.SetActive(true);
			Side1.SetActive(true);
			Side4.gameObject.SetActive(false);
			CharacterInfo.gameObject.SetActive(true);
			Side1_ButtonCharacterUpgrade.gameObject.SetActive(false);
			Button_Start.SetActive(true);
			Button_StartPlayAvailable.SetActive(false);
			CharacterReadyList.gameObject.SetActive(true);
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(2);
			SetChestShopInfo();
			// Battle and 1on1 use the character side panel with a back button, while tag match
			// swaps it for the reward and cooldown panel Side3.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
			{
				Side1.SetActive(true);
				Side1_Back.SetActive(true);
				Side3.SetActive(false);
			}
			else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
			{
				Side1.SetActive(true);
				Side1_Back.SetActive(true);
				Side3.SetActive(false);
				MonoBehaviourSingleton<GameManager>.instance.RemoveLobbyCharacter(0);
			}
			else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
			{
				Side1.SetActive(false);
				Side1_Back.SetActive(false);
				Side3.SetActive(true);
				// Seconds until tag match opens: last refresh time plus the configured interval
				// minus now. Example: refresh 1000, interval 600, now 1300 gives 300, so the
				// cooldown panel shows and StartWait(300) counts down; at now 1600 or later the
				// value is 0 or below and play is allowed at once.
				int coolTimeLeft = Immortal<UserDataManager>.instance.TagMatchRefreshTime + MonoBehaviourSingleton<GameConfig>.instance.GetTagMatchRefreshTime - MonoBehaviourSingleton<TimeManager>.instance.GetCurrentTime();
				if (coolTimeLeft <= 0)
				{
					TagMatchRewardInfo.SetActive(true);
					TagMatchCoolTimeInfo.SetActive(false);
					tagMatchPlayEnable = true;
				}
				else
				{
					TagMatchRewardInfo.SetActive(false);
					TagMatchCoolTimeInfo.SetActive(true);
					tagMatchPlayEnable = false;
					StartCoroutine(StartWait(coolTimeLeft));
				}
				// Shows the 2 vs 2 reward as the starting preview before any selection changes the
				// count.
				SetTagMatchRewardInfo(2);
			}
			if (MonoBehaviourSingleton<BannerManager>.IsInstance())
			{
				MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner(false);
			}
			break;
		case UIMain.UIPage.page_CharacterUpgrade:
		case UIMain.UIPage.page_CharacterUpgradeFromTraining:
			Main.SetActive(false);
			Main_ChestShop.SetActive(true);
			Side1.SetActive(true);
			Side3.SetActive(false);
			Side4.gameObject.SetActive(false);
			Side1_Back.SetActive(true);
			CharacterInfo.gameObject.SetActive(true);
			Button_Start.SetActive(false);
			Button_StartPlayAvailable.SetActive(false);
			Side1_ButtonCharacterUpgrade.gameObject.SetActive(true);
			Side1_ButtonCharacterUpgrade.SetInfo(currentSelectCharacterIdx);
			CharacterReadyList.gameObject.SetActive(false);
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(2);
			SetChestShopInfo();
			break;
		case UIMain.UIPage.page_WorldTour:
		{
			Main.SetActive(false);
			Main_ChestShop.SetActive(true);
			Side1.SetActive(false);
			Side4.gameObject.SetActive(true);
			CharacterReadyList.ResetList();
			Button_Start.SetActive(false);
			Button_StartPlayAvailable.SetActive(false);
			Button_StartPlayUnable.SetActive(false);
			SetChestShopInfo();
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(2);
			int cityClear = 0;
			// Because of &&, UpdateWorldTourLocationState runs only when GameManager's clear check
			// flag is set; a true result marks the city cleared and clears the play-win flag.
			if (MonoBehaviourSingleton<GameManager>.instance.IsCheckClearWorldTour && Side4.UpdateWorldTourLocationState())
			{
				cityClear = 1;
				MonoBehaviourSingleton<GameManager>.instance.SetPlayWin = false;
			}
			// The right lobby panel handles this WorldTourRoundInfo message: param1 0 just
			// positions the round list, and 1 plays the city-clear display.
			UIMessage message = new UIMessage();
			message.messageID = UIMessageDefine.WorldTourRoundInfo;
			message.param1 = cityClear;
			Immortal<UIMessageProcess>.instance.ProcessMessage(message);
			if (MonoBehaviourSingleton<BannerManager>.IsInstance())
			{
				MonoBehaviourSingleton<BannerManager>.instance.ShowVideoBanner(false);
			}
			break;
		}
		// Only Main and Side1 are hidden here; every other panel keeps its last state.
		case UIMain.UIPage.page_Play:
			Main.SetActive(false);
			Side1.SetActive(false);
			break;
		// Unlike the other character select page, Main is left as it was and the character info
		// panel stays hidden.
		case UIMain.UIPage.page_WorldTourCharacterSelect:
			playReady = false;
			Main_ChestShop.SetActive(true);
			Side1.SetActive(false);
			Side3.SetActive(false);
			Side4.gameObject.SetActive(true);
			Button_Start.SetActive(true);
			CharacterInfo.gameObject.SetActive(false);
			Button_StartPlayAvailable.SetActive(false);
			Side1_ButtonCharacterUpgrade.gameObject.SetActive(false);
			CharacterReadyList.gameObject.SetActive(true);
			SetChestShopInfo();
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyStage(2);
			break;
		}
	}

	/// <summary>
	/// Maps each page to its parent. Character select, upgrade-from-training and world tour return
	/// to main, upgrade returns to the character select page of the current mode, and world tour
	/// character select returns to world tour. Other pages only get the click sound.
	/// </summary>
	public void OnBack()
	{
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
		if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_CharacterSelect)
		{
			MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
		}
		else if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_CharacterUpgrade)
		{
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
			{
				MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTourCharacterSelect);
			}
			else
			{
				MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterSelect);
			}
		}
		else if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_CharacterUpgradeFromTraining)
		{
			MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
		}
		else if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_WorldTour)
		{
			MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_Main);
		}
		else if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_WorldTourCharacterSelect)
		{
			MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_WorldTour);
		}
	}

	public override void OnMessage(UIMessage message)
	{
		// Messages are ignored while this panel is inactive; otherwise Side4 receives every
		// message before the type checks below.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		Side4.OnMessage(message);
		if (message.messageID == UIMessageDefine.CharacterInfo)
		{
			// Character info is applied only on the two select pages, so on other pages these
			// messages change neither the lobby character nor currentSelectCharacterIdx.
			if (MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_CharacterSelect || MonoBehaviourSingleton<UIManager>.instance.GetCurrentPage == UIMain.UIPage.page_WorldTourCharacterSelect)
			{
				MonoBehaviourSingleton<GameManager>.instance.SetLobbyCharacter(0, message.param1);
				currentSelectCharacterIdx = message.param1;
				CharacterInfo.SetCharacterInfo(message.param1);
			}
		}
		else if (message.messageID == UIMessageDefine.CharacterSelect)
		{
			// While the tag match cooldown runs, selections are dropped entirely, so neither the
			// ready list nor the reward preview changes.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch && !tagMatchPlayEnable)
			{
				return;
			}
			// A param2 of 1 marks a selection that makes play possible; the button intro plays
			// only once until playReady is cleared again.
			if (message.param2 == 1 && !playReady)
			{
				Button_StartPlayAvailable.SetActive(true);
				if (startButtonEnableCo != null)
				{
					StopCoroutine(startButtonEnableCo);
				}
				startButtonEnableCo = StartCoroutine(ButtonStartPlayAnim(true));
				playReady = true;
			}
			// param1 is the character added to the ready list; in tag match the reward preview
			// follows the new count.
			CharacterReadyList.AddItem(message.param1);
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
			{
				SetTagMatchRewardInfo(CharacterReadyList.GetSelectItemCount());
			}
		}
		else if (message.messageID == UIMessageDefine.CharacterUnSelect)
		{
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch && !tagMatchPlayEnable)
			{
				return;
			}
			// Here param2 is the item removed, and a param3 of 1 means play is no longer possible,
			// which plays the button's out animation.
			CharacterReadyList.RemoveItem(message.param2);
			if (message.param3 == 1 && playReady)
			{
				if (startButtonEnableCo != null)
				{
					StopCoroutine(startButtonEnableCo);
				}
				startButtonEnableCo = StartCoroutine(ButtonStartPlayAnim(false));
				playReady = false;
			}
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
			{
				SetTagMatchRewardInfo(CharacterReadyList.GetSelectItemCount());
			}
		}
		else if (message.messageID == UIMessageDefine.UpgradeCharacterComplete)
		{
			CharacterInfo.SetCharacterInfo(currentSelectCharacterIdx);
		}
		else if (message.messageID == UIMessageDefine.UpdateMissionNotify)
		{
			if (Immortal<UserDataManager>.instance.IsClaimEnableMission())
			{
				DailyMissionEnable.SetActive(true);
			}
			else
			{
				DailyMissionEnable.SetActive(false);
			}
		}
		else if (message.messageID == UIMessageDefine.DisableMissionNotify)
		{
			DailyMissionEnable.SetActive(false);
		}
		else if (message.messageID == UIMessageDefine.StartPlayEnable)
		{
			// Shows the start button the same way as a qualifying selection, without touching the
			// ready list.
			if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch && !tagMatchPlayEnable)
			{
				return;
			}
			if (!playReady)
			{
				Button_StartPlayAvailable.SetActive(true);
				if (startButtonEnableCo != null)
				{
					StopCoroutine(startButtonEnableCo);
				}
				startButtonEnableCo = StartCoroutine(ButtonStartPlayAnim(true));
				playReady = true;
			}
		}
		else if (message.messageID == UIMessageDefine.UpdateChestNotify)
		{
			SetChestShopInfo();
		}
		else if (message.messageID == UIMessageDefine.WorldTourRoundChange)
		{
			selectRound = message.param1;
		}
		else if (message.messageID == UIMessageDefine.MyRankLoad)
		{
			SetMyRank();
		}
		else if (message.messageID == UIMessageDefine.ChangeNickName)
		{
			SetNickNameInfo();
		}
		else if (message.messageID == UIMessageDefine.SelectCharacterFromTraining)
		{
			MonoBehaviourSingleton<GameManager>.instance.SetLobbyCharacter(0, message.param1);
			currentSelectCharacterIdx = message.param1;
			CharacterInfo.SetCharacterInfo(message.param1);
		}
	}

	/// <summary>
	/// Battle, 1on1 and world tour require playReady, while tag match requires at least two ready
	/// characters: with one selected it returns early, with two it starts a 2 vs 2. Passing the
	/// check broadcasts SetCharacterList before StartPlay.
	/// </summary>
	public void OnStartPlay()
	{
		if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_Battle)
		{
			if (!playReady)
			{
				return;
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_1on1)
		{
			if (!playReady)
			{
				return;
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_TagMatch)
		{
			if (CharacterReadyList.GetSelectItemCount() < 2)
			{
				return;
			}
		}
		else if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() == GameManager.GameMode.Mode_WorldTour)
		{
			if (!playReady)
			{
				return;
			}
			MonoBehaviourSingleton<GameManager>.instance.SetSelectRoundNo(selectRound);
		}
		UIMessage message = new UIMessage();
		message.messageID = UIMessageDefine.SetCharacterList;
		Immortal<UIMessageProcess>.instance.ProcessMessage(message);
		MonoBehaviourSingleton<GameManager>.instance.StartPlay();
	}

	public void OnGetRotationReward()
	{
	}

	/// <summary>
	/// Stopping the Animation first cancels whichever clip is running. On enable the intro clip
	/// plays, and after waiting its length the follow-up clip starts. Callers stop the previous
	/// coroutine first, so a pending intro cannot start that clip after a later out animation.
	/// </summary>
	private IEnumerator ButtonStartPlayAnim(bool enable)
	{
		if (enable)
		{
			Animation buttonAnimation = Button_StartPlayAvailable.GetComponent<Animation>();
			buttonAnimation.Stop();
			float length = buttonAnimation["UI_Button_Available_Play_In_01"].length;
			buttonAnimation.Play("UI_Button_Available_Play_In_01");
			yield return new WaitForSeconds(length);
			buttonAnimation.Play("UI_Button_Available_Play_01");
		}
		else
		{
			Animation buttonAnimation = Button_StartPlayAvailable.GetComponent<Animation>();
			buttonAnimation.Stop();
			buttonAnimation.Play("UI_Button_Available_Play_Out_01");
		}
	}

	/// <summary>
	/// Reward preview for an N vs N match. For playerNum 3 the title reads "3 vs 3", and the gold,
	/// chest goods and "x" amount come from TagMatchRewardList[3]. Counts below 2 leave the
	/// previous display unchanged.
	/// </summary>
	private void SetTagMatchRewardInfo(int playerNum)
	{
		if (playerNum >= 2)
		{
			TagMatchTitle.text = playerNum.ToString() + " vs " + playerNum;
			TableTagMatchRewardInfo rewardInfo = MonoBehaviourSingleton<TableManager>.instance.TagMatchRewardList[playerNum];
			TagMatchReward.text = rewardInfo.RewardGold.ToString();
			MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(TagMatchRewardChest, rewardInfo.Goods);
			TagMatchRewardChestAmount.text = "x" + rewardInfo.RewardChestAmount;
		}
	}

	/// <summary>
	/// The IsEnableOpenChest result picks the display. Below 0 shows chest 1's goods with the
	/// notifier hidden. 0 shows the configured free card goods and sets chestEnableType to 1. A
	/// positive number shows that chest's goods. The notifier shows for any result of 0 or above.
	/// </summary>
	private void SetChestShopInfo()
	{
		chestEnableType = 0;
		int enableChestNo = Immortal<UserDataManager>.instance.IsEnableOpenChest();
		if (enableChestNo >= 0)
		{
			if (enableChestNo == 0)
			{
				MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Main_ChestShopGoods, MonoBehaviourSingleton<UIConfig>.instance.freeCardGoods.name);
				chestEnableType = 1;
			}
			else
			{
				MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Main_ChestShopGoods, MonoBehaviourSingleton<TableManager>.instance.ChestGoodsInfo(enableChestNo));
			}
			ChestShopEnable.SetActive(true);
		}
		else
		{
			MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Main_ChestShopGoods, MonoBehaviourSingleton<TableManager>.instance.ChestGoodsInfo(1));
			ChestShopEnable.SetActive(false);
		}
	}

	/// <summary>
	/// Counts the cooldown down by TimeManager game time rather than by frames, polling about every
	/// 0.0167 s and rewriting the HH:MM:SS label only when the whole-second value changes. Example:
	/// 3725 s gives 3725 / 3600 = 1 hour, 125 / 60 = 2 minutes and 3725 % 60 = 5 seconds, shown as
	/// "01:02:05".
	/// </summary>
	private IEnumerator StartWait(int waitTime)
	{
		float secondsLeft = waitTime;
		int hours = (int)(secondsLeft / 3600f);
		int minutes = (int)((secondsLeft % 3600f) / 60f);
		int seconds = (int)(secondsLeft % 60f);
		TagMatchCoolTime.text = $"{hours:D2}" + ":" + $"{minutes:D2}" + ":" + $"{seconds:D2}";
		int last = waitTime;
		float time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
		do
		{
			yield return new WaitForSeconds(0.0166666f);
			float gameTime = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			float elapsed = gameTime - time;
			time = MonoBehaviourSingleton<TimeManager>.instance.GetGameTime();
			secondsLeft -= elapsed;
			if ((int)secondsLeft != last)
			{
				hours = (int)(secondsLeft / 3600f);
				minutes = (int)((secondsLeft % 3600f) / 60f);
				seconds = (int)(secondsLeft % 60f);
				TagMatchCoolTime.text = $"{hours:D2}" + ":" + $"{minutes:D2}" + ":" + $"{seconds:D2}";
			}
			last = (int)secondsLeft;
		}
		while (last > 0);
		TagMatchRewardInfo.SetActive(true);
		TagMatchCoolTimeInfo.SetActive(false);
		tagMatchPlayEnable = true;
	}

	/// <summary>
	/// Passes chestEnableType from the last SetChestShopInfo call, so the popup reflects the state
	/// at the latest page change or UpdateChestNotify.
	/// </summary>
	public void OpenChestShop()
	{
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestShop(chestEnableType);
	}

	/// <summary>
	/// A rank of 0 means no rank: the text is blanked and the NoRank marker is shown. Otherwise a
	/// rank of 12 displays as "#12".
	/// </summary>
	private void SetMyRank()
	{
		if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank == 0)
		{
			MyRankText.text = "";
			NoRank.SetActive(true);
		}
		else
		{
			MyRankText.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
			NoRank.SetActive(false);
		}
	}

	/// <summary>
	/// With no network, notice 430 is shown instead of the ranking popup.
	/// </summary>
	public void OpenRanking()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
		}
		else
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Ranking();
		}
	}

	/// <summary>
	/// During the tutorial the nickname panel is hidden and the method returns before the change
	/// button is updated. Otherwise an empty nickname hides the panel, and the change button
	/// follows ChangeNickNameEnable.
	/// </summary>
	private void SetNickNameInfo()
	{
		if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
		{
			NickName.SetActive(false);
			return;
		}
		if (string.Compare(Immortal<UserDataManager>.instance.GetNickName(), "") == 0)
		{
			NickName.SetActive(false);
		}
		else
		{
			NickName.SetActive(true);
			NickNameText.text = Immortal<UserDataManager>.instance.GetNickName();
		}
		if (Immortal<UserDataManager>.instance.ChangeNickNameEnable())
		{
			ButtonChangeNickname.SetActive(true);
		}
		else
		{
			ButtonChangeNickname.SetActive(false);
		}
	}

	/// <summary>
	/// The same ChangeNickNameEnable check guards the popup, so a button still showing does nothing
	/// once changing is no longer allowed.
	/// </summary>
	public void OpenChangeNickName()
	{
		if (Immortal<UserDataManager>.instance.ChangeNickNameEnable())
		{
			MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChangeNickName();
		}
	}
}
