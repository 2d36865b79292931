/*
 * Offers a training slot's idle reward at its normal amount or, after a reward video, at a
 * config-multiplied amount. Both choices close the popup and send one GetTrainingReward message
 * carrying the slot number and a doubled flag, so the grant itself happens elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_IdleRewardInfo : UIPopup
{
    [SerializeField]
    private Text GoldAmount;
    [SerializeField]
    private Text GemAmount;
    [SerializeField]
    private Text GoldAmountDouble;
    [SerializeField]
    private Text GemAmountDouble;

	private bool showAdsFlag = false;

    private int slotNo;
    private int rewardGold;
    private int rewardGem;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Shows both amounts; the doubled labels multiply by the config factors, so gold 120 with a
    /// factor of 2 shows 240. The currency bar is shown and disabled while the popup is open.
    /// </summary>
    public void Open(int slotNo, int gold, int gem)
    {
        this.slotNo = slotNo;
        GoldAmount.text = gold.ToString();
        GemAmount.text = gem.ToString();

        GoldAmountDouble.text = (gold * MonoBehaviourSingleton<GameConfig>.instance.GetTrainingAdsRewardGold).ToString();
        GemAmountDouble.text = (gem * MonoBehaviourSingleton<GameConfig>.instance.GetTrainingAdsRewardGem).ToString();


        rewardGold = gold;
        rewardGem = gem;
		showAdsFlag = false;

		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
        MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
    }

    public void OnGetReward()
    {
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
		// The popup closes before the message is sent; param2 0 asks for the normal amount.
		OnClosePopup();

        UIMessage msg = new UIMessage();
        msg.messageID = UIMessageDefine.GetTrainingReward;
        msg.param1 = slotNo;
        msg.param2 = 0;
        Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
    }

    public void OnGetRewardDouble()
    {
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
        // The click sound plays even when the tap is ignored; the flag blocks a second ad request
        // until the callback runs.
        if (showAdsFlag)
		{
			return;
		}
		showAdsFlag = true;

		MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_TrainingDoubleStart");
		MonoBehaviourSingleton<AdManager>.instance.ShowRewardVideo(AdsType.shopChest, (int adsResult) => {
			showAdsFlag = false;
			// Only adsResult 1 grants the reward, sent with param2 1 for the doubled amount; other
			// results leave the popup open.
			if (adsResult == 1)
			{
				MonoBehaviourSingleton<FireBaseHighscore>.instance.LogEvent("Ads_TrainingDoubleFinish");
				OnClosePopup();

                UIMessage msg = new UIMessage();
                msg.messageID = UIMessageDefine.GetTrainingReward;
                msg.param1 = slotNo;
                msg.param2 = 1;
                Immortal<UIMessageProcess>.instance.ProcessMessage(msg);
			}
		});
    }
}
