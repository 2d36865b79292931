/*
 * Fills one daily mission row from a user mission record and its table entry, and pays out the
 * reward when claimed. SetInfo shows the waiting panel for a completed mission, or else the
 * reward, localized description and either the claim button or a progress bar. OnClaim records the
 * finish, adds the gold or gem, switches to the waiting panel, asks the parent popup to start its
 * wait display and check for all-complete, then broadcasts UpdateMissionNotify. The parent pushes
 * remaining-time text back through SetWaitTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionInfo : MonoBehaviour
{
    [SerializeField]
    GameObject Enable;


    [SerializeField]
    GameObject ButtonClaim;

    [SerializeField]
    GameObject Progress;
    [SerializeField]
    Text Desc;
    [SerializeField]
    Image RewardType;
    [SerializeField]
    Text RewardAmount;
    [SerializeField]
    Text ProgressText;
    [SerializeField]
    Image ProgressGuage;


    [SerializeField]
    GameObject Disable;

    [SerializeField]
    Text WaitTime;

    /// <summary>
    /// Popup that owns this row; set by SetInfo and used by OnClaim, so SetInfo has to run before a
    /// claim.
    /// </summary>
    UIPopup_DailyMission parent;
    /// <summary>
    /// Position of this row, passed to finishStepMission, as distinct from missionNo, the key into
    /// the daily mission table.
    /// </summary>
    int missionIndex = 0;

    int missionNo = 0;

    void Start()
    {

    }
    void Update()
    {

    }

    public void SetInfo(UIPopup_DailyMission popupBase, int idx, UserMissionRecord missionInfo)
    {
        parent = popupBase;
        missionIndex = idx;
        missionNo = missionInfo.MissionNo;


       
       
        TableDailyMissionInfo info = MonoBehaviourSingleton<TableManager>.instance.DailyStepMissionList[missionInfo.MissionNo];
        int record = missionInfo.MissionRecord;
        int successCondition = info.SuccessCondition;

        if ( missionInfo.State == (int)MissionState.Completed )
        {
            Enable.SetActive(false);
            Disable.SetActive(true);

            parent.StartWait(WaitTime);

            return;
        }

        // Only gem and gold reward types set an icon; for any other type the sprite keeps whatever
        // it had before.
        if (info.ItemType == GameObjectType.gem)
        {
            RewardType.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
        }
        else if (info.ItemType == GameObjectType.gold)
        {
            RewardType.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
        }

        Enable.SetActive(true);
        Disable.SetActive(false);

        RewardAmount.text = info.Amount.ToString();


        LanguageInfo langInfo = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (langInfo != null)
        {
            Desc.text = langInfo.Text;
            Desc.fontSize = langInfo.FontSize;
        }
        else
        {
            Desc.text = "no data";
        }

        // A record at or above the condition shows the claim button; below it shows a ratio, e.g.
        // record 3 of 5 shows 3/5 and fills the gauge to 0.6.
        if (record >= successCondition )
        {
            ButtonClaim.SetActive(true);
            Progress.SetActive(false);
        }
        else
        {
            ButtonClaim.SetActive(false);
            Progress.SetActive(true);
            ProgressText.text = record.ToString() + "/" + info.SuccessCondition.ToString();
            ProgressGuage.fillAmount = (record * 1.0f) / (info.SuccessCondition * 1.0f);
        }
    }

    public void OnClaim()
    {
        TableDailyMissionInfo info = MonoBehaviourSingleton<TableManager>.instance.DailyStepMissionList[missionNo];

        Immortal<UserDataManager>.instance.finishStepMission(missionIndex);

        if ( info.ItemType == GameObjectType.gold )
        {
            Immortal<UserDataManager>.instance.AddGold(info.Amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(info.Amount);
        }
        else if ( info.ItemType == GameObjectType.gem)
        {
            Immortal<UserDataManager>.instance.AddGem(info.Amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(info.Amount);
        }

        Enable.SetActive(false);
        Disable.SetActive(true);

        parent.StartWait(WaitTime);
        parent.CheckAllComplete();


        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.UpdateMissionNotify;

        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }

    public void SetWaitTimer(string remainTime)
    {
        // Text is written only while the waiting panel is active, so timer updates reaching rows
        // still in progress are ignored.
        if (Disable.activeSelf)
            WaitTime.text = remainTime;
    }
}
