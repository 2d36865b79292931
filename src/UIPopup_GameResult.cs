/*
 * Drives the end-of-match result screen: SetInfo fills the win or defeat panels, reward, chest or
 * card prize, character, rank change and share preview from a GameResultInfo, and animation events
 * later call AccuireItem to fly the reward into the currency bar. The Open button claims the prize
 * for free, either through the card popup or by flying the chest toward the chest shop icon. The
 * ad button plays a reward video and then grants extra cards or opens the chest. Most paths end in
 * OnExit, which returns the pooled character and ends play.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIPopup_GameResult : UIPopup
{
    [SerializeField]
    private GameObject NoChest;
    [SerializeField]
    private GameObject RewardChest;

    [SerializeField]
    private GameObject goodsChest;

    [SerializeField]
    private Image iconReward;
    [SerializeField]
    private Text rewardRewardAmount;
    [SerializeField]
    private Text rewardChestAmount;

    [SerializeField]
    private GameObject win;
    [SerializeField]
    private GameObject defeat;

    [SerializeField]
    private GameObject buttonSkip;
	[SerializeField]
	private GameObject buttonShowAds;
	[SerializeField]
	private GameObject buttonOpen;

    [SerializeField]
    private GameObject character;

    [SerializeField]
    private GameObject loseNotification;
    [SerializeField]
    private GameObject Ranking;
    [SerializeField]
    private Text RankPrev;
    [SerializeField]
    private Text RankNew;

    [SerializeField]
    private GameObject ShareUI;
    [SerializeField]
    private MegacoolGifPreview megacoolGifPreview;

    [SerializeField]
    private GameObject Main_ChestShop;
    [SerializeField]
    private GameObject Main_ChestShopGoods;

    /// <summary>
    /// 0 until SetInfo runs, then 1 for results 0 and 1 or 2 for results 2 and 3; OnEnable only
    /// animates when it is non-zero.
    /// </summary>
    private int resultType = 0;
    private GameResultInfo resultInfo;
    private GameObject createNinja;
    /// <summary>
    /// Holds the prize item built by SetInfo, or null when no chest goods were shown; OnClaimChest
    /// and WaitClose depend on it.
    /// </summary>
    private GameObject chestObject;

	/// <summary>
	/// Set while a reward video is pending so repeated taps start only one ad; cleared by the ad
	/// callback and by each SetInfo.
	/// </summary>
	private bool showAdsFlag = false;

    private bool showLoseNotification = false;

    /// <summary>
    /// Set once SetInfo has shown a recording, so a later OnEnable replays the preview; OnExit
    /// clears it.
    /// </summary>
    private bool recordingFlag = false;

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Plays the same root clip for both result types; with resultType still 0 no clip runs, so
    /// SetInfo must come before enabling for the intro to play.
    /// </summary>
    void OnEnable()
    {
        if (resultType == 1)
        {
            GetComponent<Animation>().Play("UI_Result_Root_01");
        }
        else if (resultType == 2)
        {
            GetComponent<Animation>().Play("UI_Result_Root_01");
        }

        if (recordingFlag)
        {
            ShareUI.SetActive(true);
            megacoolGifPreview.StartPreview(null);
            // A preview with zero frames has nothing to share, so the share UI is hidden again.
            if (megacoolGifPreview.GetNumberOfFrames() == 0)
            {
                ShareUI.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps the info for the later button handlers, then lays out every panel; result values
    /// outside 0 to 3 leave the panels and resultType as they were.
    /// </summary>
    public void SetInfo(GameResultInfo resultInfo)
    {
        this.resultInfo = resultInfo;

        rewardRewardAmount.text = resultInfo.rewardAmount.ToString();

        if (resultInfo.rewardType == RewardType.gem)
        {
            iconReward.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
        }
        else if (resultInfo.rewardType == RewardType.gold)
        {
            iconReward.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
        }


        // The lose notice is not shown here; AccuireItem reveals it later if showLoseNotification
        // is set.
        loseNotification.SetActive(false);
        showLoseNotification = false;
        // Result 0 shows the defeat panel with Skip and Ads buttons.
        if (resultInfo.result == 0)
        {
            resultType = 1;
            win.SetActive(false);
            defeat.SetActive(true);
            RewardChest.SetActive(true);
            NoChest.SetActive(false);

            buttonSkip.SetActive(true);
            buttonShowAds.SetActive(true);
            buttonOpen.SetActive(false);

            showLoseNotification = true;
        }
		else if (resultInfo.result == 1)
		{
            // Result 1 shows the win panel but the same buttons as result 0, and also flags the
            // lose notice.
            resultType = 1;
			win.SetActive(true);
			defeat.SetActive(false);
			RewardChest.SetActive(true);
			NoChest.SetActive(false);

			buttonSkip.SetActive(true);
			buttonShowAds.SetActive(true);
			buttonOpen.SetActive(false);
            showLoseNotification = true;
		}
		else if (resultInfo.result == 2)
		{
			// Result 2 is the only case that offers the Open button instead of Skip and Ads, and
			// it does not flag the lose notice.
			resultType = 2;
			win.SetActive(true);
			defeat.SetActive(false);
			RewardChest.SetActive(true);
			NoChest.SetActive(false);

			buttonSkip.SetActive(false);
			buttonShowAds.SetActive(false);
			buttonOpen.SetActive(true);

		}
        else if (resultInfo.result == 3)
        {
            // Result 3 mirrors result 0 except that it selects resultType 2.
            resultType = 2;
            win.SetActive(false);
            defeat.SetActive(true);
            RewardChest.SetActive(true);
            NoChest.SetActive(false);

            buttonSkip.SetActive(true);
            buttonShowAds.SetActive(true);
            buttonOpen.SetActive(false);
            showLoseNotification = true;
        }

        // Reset so a chest left from an earlier result is not reused when this one has no chest
        // goods.
        chestObject = null;
        if (resultInfo.cardType > 0)
        {
            // Card prizes are drawn at 0.7 scale; the chest branch restores full scale, so each
            // call sets the scale it needs.
            goodsChest.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

            if (resultInfo.chestGoods != null)
            {
                chestObject = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(goodsChest, resultInfo.chestGoods);
                chestObject.SetActive(true);

                rewardChestAmount.text = "x" + resultInfo.cardAmount.ToString();

                // The card component is picked from cardType: 1 character, 2 weapon, 3 skill;
                // other positive values show the goods item without card details.
                if (resultInfo.cardType == 1)
                {
                    chestObject.GetComponent<UICardCharacter>().SetInfo(resultInfo.cardNo);
                }
                else if (resultInfo.cardType == 2)
                {
                    chestObject.GetComponent<UICardWeapon>().SetInfo(resultInfo.cardNo);
                }
                else if (resultInfo.cardType == 3)
                {
                    chestObject.GetComponent<UICardSkill>().SetInfo(resultInfo.cardNo);
                }
            }
        }
        else if (resultInfo.chestNo > 0)
        {
            goodsChest.transform.localScale = new Vector3(1f, 1f, 1f);

            if (resultInfo.chestGoods != null)
            {
                chestObject = MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(goodsChest, resultInfo.chestGoods);
                chestObject.SetActive(true);

                rewardChestAmount.text = "x" + resultInfo.chestAmount.ToString();
            }
        }

        MonoBehaviourSingleton<UIManager>.instance.ShowGoldGem(true);

        // The character comes from the NinjaList pool and is handed back in OnExit; it is scaled
        // 150x because it is parented under a UI object.
        createNinja = MonoBehaviourSingleton<NinjaList>.instance.GetNinja(resultInfo.characterNo);
        createNinja.transform.SetParent(character.transform);
        createNinja.transform.localPosition = Vector3.zero;
        createNinja.transform.localScale = new Vector3(150, 150, 1);
        createNinja.GetComponent<Animation>().enabled = true;
        createNinja.GetComponent<NinjaAnimation>().Play(0);
        // Each sprite is pushed 10 sorting steps up and moved to the UI layer and sorting layer so
        // it draws over the popup; the offset adds to whatever order the pooled object already
        // has.
        foreach (var child in createNinja.GetComponentsInChildren<SpriteRenderer>())
        {
            child.sortingOrder += 10;
            child.gameObject.layer = LayerMask.NameToLayer("UI");
            child.sortingLayerID = SortingLayer.NameToID("ui");
        }


        Ranking.SetActive(false);
        // The rank panel is skipped in 1-on-1 mode and when the result carries no rank data; a
        // rank of 0 or less prints as "#-".
        if (MonoBehaviourSingleton<GameManager>.instance.GetGameMode() != GameManager.GameMode.Mode_1on1 && resultInfo.rankData)
        {
            Ranking.SetActive(true);
            if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev > 0)
            {
                RankPrev.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev;
            }
            else
            {
                RankPrev.text = "#-";
            }

            if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank > 0)
            {
                RankNew.text = "#" + MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank;
            }
            else
            {
                RankNew.text = "#-";
            }

            // A lower number is a better rank: previous 12 and new 8 gives 12 > 8, the Up clip;
            // previous 5 and new 9 gives Down. A previous rank of 0 always counts as Up.
            if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev == 0 || MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev > MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank)
            {
                Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_UP_01");
            }
            else if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev < MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank)
            {
                Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Down_01");
            }
            else if (MonoBehaviourSingleton<RankDataManager>.instance.GetMyRankPrev == MonoBehaviourSingleton<RankDataManager>.instance.GetMyRank)
            {
                Ranking.GetComponent<Animation>().Play("UI_Result_Ranking_Stay_02");
                // With no change only the new rank is left showing.
                RankPrev.text = "";
            }
        }

        if (MonoBehaviourSingleton<MegacoolHighscore>.instance.IsReady() && resultInfo.recording)
        {
            ShareUI.SetActive(true);
            megacoolGifPreview.StartPreview(null);
            if (megacoolGifPreview.GetNumberOfFrames() == 0)
            {
                ShareUI.SetActive(false);
            }
            // Set even if the preview turned out empty, so OnEnable will try the preview again.
            recordingFlag = true;
        }
        else
        {
            ShareUI.SetActive(false);
        }

        // The chest shop icon stays hidden until WaitClose shows it as the chest's landing spot.
        Main_ChestShop.SetActive(false);

        showAdsFlag = false;
    }

	/// <summary>
	/// Hands the character back to its pool before closing, then ends play; in the tutorial the
	/// tutorial manager is first told to return to the lobby.
	/// </summary>
	public void OnExit()
	{
        if (createNinja != null)
        {
            MonoBehaviourSingleton<NinjaList>.instance.ReturnNinja(createNinja);
        }

        OnClosePopup();
        if(MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.ReturnLobby();
        }
        MonoBehaviourSingleton<GameManager>.instance.EndPlay();

        recordingFlag = false;
    }

	/// <summary>
	/// Handler for the ad button; the checks run in order: nothing to open exits, an unfinished
	/// tutorial opens the chest with no ad, no network shows notice 430, and a pending ad ignores
	/// the tap.
	/// </summary>
	public void OnOpenChest()
	{
		if (resultInfo.chestNo == 0 && resultInfo.cardNo == 0)
		{
			OnExit();
			return;
		}

        if(!Immortal<UserDataManager>.instance.GetTutorialFinish() )
        {
            OpenChest();
            return;
        }


        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
            return;
        }

		if (showAdsFlag)
		{
			return;
		}
		showAdsFlag = true;

		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_GameEndStart_" + MonoBehaviourSingleton<GameManager>.instance.GetGameMode().ToString());
		// adsResult 1 is the completed case, logged as a finish event; any other result only
		// clears the flag and leaves the popup as it is.
		MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(AdsType.gameEndReward, (int adsResult) => {
			showAdsFlag = false;
			if (adsResult == 1)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_GameEndFinish_" + MonoBehaviourSingleton<GameManager>.instance.GetGameMode().ToString());

				// Card prizes take precedence over chests, matching the order used in SetInfo.
				if (resultInfo.cardType > 0)
				{
					OpenMoreCard();
				}
				else if (resultInfo.chestNo > 0)
				{
					OpenChest();
				}
			}
		});
	}

    /// <summary>
    /// Grants the ad bonus cards straight into user data, then shows them in the card popup;
    /// closing that popup exits the result screen.
    /// </summary>
    private void OpenMoreCard()
    {
        FindChestInfo findChestInfo = new FindChestInfo();

        findChestInfo.ItemType = (GameObjectType)resultInfo.cardType;
        findChestInfo.Item = resultInfo.cardNo;
        findChestInfo.Amount = resultInfo.cardAmount;
        findChestInfo.probSum = 0;

        if (findChestInfo.ItemType == GameObjectType.character)
        {
            // The owned count is read before the add so the card popup receives the amount held
            // before this grant.
            findChestInfo.currentAmount = Immortal<UserDataManager>.instance.GetCharacterInfo(findChestInfo.Item).amount;
            Immortal<UserDataManager>.instance.AddCharacterAmount(findChestInfo.Item, findChestInfo.Amount);
        }
        else if (findChestInfo.ItemType == GameObjectType.weapon)
        {
            // Weapon counts live on the character record indexed by the same item number, read
            // from weaponAmount.
            findChestInfo.currentAmount = Immortal<UserDataManager>.instance.GetCharacterInfo(findChestInfo.Item).weaponAmount;
            Immortal<UserDataManager>.instance.AddWeaponAmount(findChestInfo.Item, findChestInfo.Amount);
        }
        else if (findChestInfo.ItemType == GameObjectType.skill)
        {
            findChestInfo.currentAmount = Immortal<UserDataManager>.instance.GetSkillAmount(findChestInfo.Item);
            Immortal<UserDataManager>.instance.AddSkillAmount(findChestInfo.Item, findChestInfo.Amount);
        }

		gameObject.SetActive(false);
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CardOpen(findChestInfo, () =>
        {
            OnExit();
        });
    }

    /// <summary>
    /// Shows the free card prize in the card popup using the amounts already in resultInfo; unlike
    /// OpenMoreCard it adds nothing to user data here.
    /// </summary>
    private void GetCard()
    {
        FindChestInfo findChestInfo = new FindChestInfo();
        findChestInfo.ItemType = (GameObjectType)resultInfo.cardType;
        findChestInfo.Item = resultInfo.cardNo;
        findChestInfo.Amount = resultInfo.cardAmount;
        findChestInfo.probSum = 0;
        findChestInfo.currentAmount = resultInfo.currentAmount;
        findChestInfo.isNewAcquire = resultInfo.newCardAcquire;

        gameObject.SetActive(false);
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_CardOpen(findChestInfo, () =>
        {
            // Re-enabling runs OnEnable again; the ad-offer buttons then replace the Open button
            // for a second, ad-paid claim.
            gameObject.SetActive(true);

            buttonSkip.SetActive(true);
            buttonShowAds.SetActive(true);
            buttonOpen.SetActive(false);

            win.GetComponent<Animation>().Stop();
            defeat.GetComponent<Animation>().Stop();
            // Win and defeat clips are stopped and the MoreChest clip is played last so it is the
            // one left running.
            GetComponent<Animation>().Play("UI_Result_Root_MoreChest_01");
        });
       
    }

    /// <summary>
    /// Opens the chest through the chest-open popup, which exits the result screen when closed; in
    /// the tutorial the chest number is forced to a fixed value first.
    /// </summary>
    private void OpenChest()
    {
        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
        {
            resultInfo.chestNo = 101;
        }

        // Without a table entry no popup opens, but the mission and achievement counters below are
        // still increased.
        TableChestInfo chestInfo = MonoBehaviourSingleton<TableManager>.instance.GetChestInfo(resultInfo.chestNo);
        if (chestInfo != null)
        {
            FindChestList findItems = new FindChestList();
            findItems.list = MonoBehaviourSingleton<TableManager>.instance.OpenChest2(resultInfo.chestNo, 0);
            findItems.pickCount = chestInfo.pickCount;
            findItems.adsPickCount = chestInfo.adsPickCount;
            findItems.goods = chestInfo.goods;


            gameObject.SetActive(false);
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_ChestOpen2(findItems, resultInfo.chestGoods, () =>
            {
                OnExit();
            });
        }

        // Mission update
		Immortal<UserDataManager>.instance.UpdateDailyMissionRecord(DailyMissionType.openChest, 1);
		Immortal<UserDataManager>.instance.UpdateAchievementRecord(AchieveType.OpenChest, 1);

		// Tells listeners that mission progress changed so mission badges can refresh.
		UIMessage msg = new UIMessage();
		msg.messageID = UIMessageDefine.UpdateMissionNotify;
		Immortal<UIMessageProcess>.instance.ProcessMessage(msg);

        MonoBehaviourSingleton<UIManager>.instance.ShowGoldGem(true);
	}

    /// <summary>
    /// Cards go through the card popup; a chest instead flies into the chest shop icon. With no
    /// chest shown, the button simply leaves the screen.
    /// </summary>
    public void OnClaimChest()
    {
        if (resultInfo.cardType > 0)
        {
            GetCard();
            return;
        }

        // No chest goods were shown, so there is nothing to fly to the chest shop.
        if (chestObject == null)
        {
            OnExit();
            return;
        }

        StartCoroutine(WaitClose());
    }

    public void OnAnimFinish()
    {
    }

    /// <summary>
    /// Animation event hook; outside the tutorial it does nothing, as does OnAnimTutorialOpen2.
    /// </summary>
    public void OnAnimTutorialOpen1()
    {
        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.OpenChest();
        }
    }

    public void OnAnimTutorialOpen2()
    {
        if (MonoBehaviourSingleton<GameManager>.instance.IsTutorialState)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetUITutorialManager.OpenChest2();
        }
    }

    private IEnumerator WaitClose()
    {
        // OnClaimChest starts this only when SetInfo showed a chest in chestObject.
        GameObject Copy = Instantiate(chestObject);
        // Parented beside the popup rather than inside it; world position and scale are copied
        // after parenting.
        Copy.transform.SetParent(gameObject.transform.parent);

        Copy.transform.position = chestObject.transform.position;
        Copy.transform.localScale = chestObject.transform.localScale;

        // The tween components are added at run time because the copied chest is not expected to
        // carry them.
        var curve = Copy.AddComponent<TweenCurvePosition>();
        var scale = Copy.AddComponent<TweenCurveScale>();

        curve.SetTarget(Copy.transform);
        curve.From = Copy.transform.position;
        // Flies toward the chest shop icon while shrinking to zero, both at curve speed 2.
        curve.To = Main_ChestShop.transform.position;
        curve.curveSpeed = 2.0f;

        scale.From = Copy.transform.localScale;
        scale.To = Vector3.zero;
        scale.curveSpeed = 2.0f;

        curve.Play(true);
        scale.Play(true);

        // The original is hidden so only the flying copy is seen.
        chestObject.SetActive(false);

        // The chest shop icon is shown and filled with the same chest goods so the copy has a
        // visible target.
        SetChestShopInfo();

        yield return new WaitForSeconds(1.0f);

        // After 1 second the screen switches to the ad offer for more chests and the original
        // chest reappears.
        buttonSkip.SetActive(true);
        buttonShowAds.SetActive(true);
        buttonOpen.SetActive(false);

        chestObject.SetActive(true);
        GetComponent<Animation>().Play("UI_Result_Root_MoreChest_01");
        Destroy(Copy);

        // The chest shop icon stays one more second before it is hidden.
        yield return new WaitForSeconds(1.0f);
        Main_ChestShop.SetActive(false);
    }

    /// <summary>
    /// Called after the result intro; a gem or gold reward flies from the reward icon to the
    /// matching currency bar icon and the bar counter is updated only when the copy arrives.
    /// </summary>
    public void AccuireItem()
    {
        if (resultInfo.rewardAmount > 0)
        {
		    GameObject currencyIcon = null;
		    if (resultInfo.rewardType == RewardType.gem)
		    {
                currencyIcon = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGem();
		    }
		    else if (resultInfo.rewardType == RewardType.gold)
		    {
                currencyIcon = MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.GetIconGold();
		    }

            StartAttach(currencyIcon, iconReward.gameObject, () =>
            {
                if (resultInfo.rewardType == RewardType.gem)
                {
                    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(resultInfo.rewardAmount);
                }
                else if (resultInfo.rewardType == RewardType.gold)
                {
                    MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(resultInfo.rewardAmount);
                }
            });
        }
        // Rank points update the bar directly, with no flying icon.
        if (resultInfo.rankScore > 0)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshRankPoint(resultInfo.rankScore);
        }

        // Shown only for results 0, 1 and 3, as flagged by SetInfo.
        if (showLoseNotification)
        {
            loseNotification.SetActive(true);
        }
    }

	/// <summary>
	/// Copies item and tweens the copy to target's position; the item must already carry a
	/// TweenCurvePosition, and finish is called without a null check after the copy is destroyed.
	/// </summary>
	public void StartAttach(GameObject target, GameObject item, System.Action finish)
	{
		GameObject Copy = Instantiate(item);
		Copy.transform.SetParent(gameObject.transform.parent);

		Copy.transform.position = item.transform.position;
		Copy.transform.localScale = item.transform.localScale;

		TweenCurvePosition curve = Copy.GetComponent<TweenCurvePosition>();
		curve.SetTarget(Copy.transform);
		curve.From = Copy.transform.position;
		curve.To = target.transform.position;

		curve.Play(true);
		// The stop callback is registered after Play starts; the copy is removed before finish
		// runs.
		curve.SetStopCallback(() =>
		{
			Destroy(Copy);
			finish();
		});
	}



    public void OnShareGIF()
    {
        MonoBehaviourSingleton<MegacoolHighscore>.instance.Share();
    }


    /// <summary>
    /// Shows the chest shop icon with the won chest's goods so WaitClose's flying copy lands on a
    /// matching item.
    /// </summary>
    private void SetChestShopInfo()
    {
        Main_ChestShop.SetActive(true);
        MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Main_ChestShopGoods, resultInfo.chestGoods);
    }
}
