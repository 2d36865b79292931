/*
 * Drives one lobby training slot. It shows a locked, empty or occupied state by comparing the
 * world tour round with the slot's requirement. For an occupied slot it shows the training
 * character's character, weapon and skill panels and a gauge of saved gold. InitInfo stores slotNo
 * and calls SetInfo, which loads trainingInfo; SetCurrentAmount reads that value, so SetInfo must
 * run before RefreshAmount or AddReward. A press shorter than 0.2 s on an occupied slot opens that
 * character's upgrade page. AddReward shows a "+amount" popup with a gold or gem icon for three
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageSlotInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject Lock;

    [SerializeField]
    private GameObject UnLock;

    [SerializeField]
    private GameObject Equip;

    [SerializeField]
    private Text LockLevel;

    [SerializeField]
    private UICharacterInfo2 characterInfo;

    [SerializeField]
    private UIWeaponInfo weaponInfo;

    [SerializeField]
    private UISkillInfo skillInfo;

    [SerializeField]
    private Text Amount;

    [SerializeField]
    private GameObject Max;

    [SerializeField]
    private GameObject GoldGauge;

    [SerializeField]
    private GameObject AddAmountObject;

    [SerializeField]
    private Text AddAmount;

    [SerializeField]
    private Image AddResIcon;

    [SerializeField]
    private GameObject ResStart;

    int slotNo = 0;

    TableLobbyStageTrainingInfo trainingInfo;

    void Awake()
    {
        // Adds two separate UIButtonEvent components, one for the press-down callback and one for
        // the release callback.
        this.gameObject.AddComponent<UIButtonEvent>().OnPressDown = this.OnSelectDown;
        this.gameObject.AddComponent<UIButtonEvent>().OnPressUp = this.OnSelectUp;

        AddAmountObject.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public void InitInfo(int slotNo)
    {
        this.slotNo = slotNo;

        SetInfo();
    }

    public void SetInfo()
    {
        trainingInfo = MonoBehaviourSingleton<TableManager>.instance.GetLobbyStageTrainingInfo(slotNo);
        
        // Compares completed rounds with the requirement: a condition of 3 locks the slot during
        // round 3 (3 - 1 = 2) and unlocks it from round 4.
        if(Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo() - 1 < trainingInfo.WorldBattleLvCondition)
        {
            Lock.SetActive(true);
            UnLock.SetActive(false);
            Equip.SetActive(false);

            LockLevel.text = trainingInfo.WorldBattleLvCondition.ToString();
        }
        else
        {
            Lock.SetActive(false);

            var trainingCharacter = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo(slotNo);
            // No training character means the slot is open but empty.
            if(trainingCharacter == null)
            {
                UnLock.SetActive(true);
                Equip.SetActive(false);
            }
            else
            {
                SetTraining(trainingCharacter.characterNo);
            }
        }
    }

    /// <summary>
    /// Hides the reward popup so it does not show up again when re-enabled; a pending ShowWait is
    /// stopped if the object is deactivated, so its hide callback would not run.
    /// </summary>
    void OnDisable()
    {
        if(AddAmountObject.activeSelf == true)
        {
            AddAmountObject.SetActive(false);
        }
    }

    public Vector3 StoragePos()
    {
        return ResStart.transform.position;
    }

    public void OnEquip()
    {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_TrainingCharacterSelect(slotNo);
    }

    /// <summary>
    /// Public so the slot can be switched straight to the occupied state, for example after a
    /// character is chosen.
    /// </summary>
    public void SetTraining(int characterNo)
    {
        Lock.SetActive(false);
        UnLock.SetActive(false);
        Equip.SetActive(true);

        characterInfo.SetInfo(characterNo);
        weaponInfo.SetInfo(characterNo);
        skillInfo.SetInfoByCharacter(characterNo);

        SetCurrentAmount();
    }

    public void RefreshAmount()
    {
        SetCurrentAmount();
    }

    void SetCurrentAmount()
    {
        var trainingCharacter = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo(slotNo);
        if(trainingCharacter != null)
        {
            Amount.text = trainingCharacter.saveGoldAmount + "/" + trainingInfo.MaxSaveGoldAmount;

            // Max shows only on an exact match; any other amount shows the number text.
            if(trainingCharacter.saveGoldAmount == trainingInfo.MaxSaveGoldAmount)
            {
                Max.SetActive(true);
                Amount.gameObject.SetActive(false);
            }
            else
            {
                Max.SetActive(false);
                Amount.gameObject.SetActive(true);
            }

            // The gauge travels 85% of its height. With a height of 200, size is 170: 0 saved puts
            // it at y -170, half at -85 and full at 0.
            var size = GoldGauge.GetComponent<RectTransform>().rect.height * 0.85f;
            var gaugePos = GoldGauge.transform.localPosition;
            gaugePos.y = (float)trainingCharacter.saveGoldAmount/(float)trainingInfo.MaxSaveGoldAmount * size - size;
            GoldGauge.transform.localPosition = gaugePos;
        }
    }

    /// <summary>
    /// Real time of the last press, unaffected by Time.timeScale.
    /// </summary>
    float selectDownTime;

    public void OnSelectDown()
    {
        selectDownTime = Time.realtimeSinceStartup;
    }

    public void OnSelectUp()
    {
        // Only a tap under 0.2 s counts; longer holds are ignored.
        if(Time.realtimeSinceStartup - selectDownTime < 0.2f)
        {
            if(Equip.activeSelf == true)
            {
                var trainingCharacter = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo(slotNo);
                UIMessage message = new UIMessage();
                message.messageID = UIMessageDefine.SelectCharacterFromTraining;
                message.param1 = trainingCharacter.characterNo;

                Immortal<UIMessageProcess>.instance.ProcessMessage(message);

                MonoBehaviourSingleton<UIManager>.instance.ChangeLobbyPage(UIMain.UIPage.page_CharacterUpgradeFromTraining);
            }
        }
    }

    float waitTimesecond = 0.0f;
    /// <summary>
    /// The running hide coroutine, kept so the next reward can stop it.
    /// </summary>
    Coroutine timer = null;
    public void OnSelect()
    {
    }

    public void OnHarvest()
    {
        // 수확
        var trainingCharacter = Immortal<UserDataManager>.instance.GetLobbyTrainingCharacterInfo(slotNo);
        if(trainingCharacter != null)
        {
            // The popup opens only when some gold or gems are saved.
            if (trainingCharacter.saveGoldAmount > 0 || trainingCharacter.saveGemAmount > 0)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_TrainingRewardInfo(slotNo, trainingCharacter.saveGoldAmount, trainingCharacter.saveGemAmount);
            }
        }
    }

    public void AddReward(RewardType reward, int amount)
    {
        // Refreshes the gauge first, so it matches the amount just added.
        SetCurrentAmount();

        AddAmountObject.SetActive(true);
        AddAmount.GetComponent<Animation>().Play();

        AddAmount.text = "+" + amount;

        // Other reward types keep whatever icon was shown last.
        if(reward == RewardType.gem)
        {
            AddResIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.gemIcon;
        }
        else if(reward == RewardType.gold)
        {
            AddResIcon.sprite = MonoBehaviourSingleton<UIConfig>.instance.goldIcon;
        }

        // Each reward starts a new 3-second timer and stops the earlier one, so the text shown by
        // a later reward stays its full time.
        if (timer != null)
        {
            StopCoroutine(timer);
        }
        timer = StartCoroutine(ShowWait(3.0f, () =>
        {
            AddAmountObject.SetActive(false);
        }));
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so Time.timeScale changes the delay.
    /// </summary>
    IEnumerator ShowWait(float time, Action callback)
    {
        yield return new WaitForSeconds(time);
        callback();
    }
}
