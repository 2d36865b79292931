/*
 * Fills one skill panel from user data and the skill table: icon, owned cards against the amount
 * needed for the next level, a fill gauge and star icons. SetInfoByCharacter looks up the
 * character's skill01 and hides the panel when there is none. SetInfo records whether enough cards
 * are held, and OnUpgrade checks that flag. Awake must build the star list before SetInfo runs, or
 * no stars are shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISkillInfo : MonoBehaviour
{
    [SerializeField]
    private Image skillicon;

    [SerializeField]
    private Image CurrentFillAmount;

    [SerializeField]
    private Text CardAmount;

    [SerializeField]
    private GameObject StarTurnOn;

    /// <summary>
    /// One entry per child of StarTurnOn, in child order.
    /// </summary>
    List<GameObject> StarTurnOnAvailableList = new List<GameObject>();

    int upgradeNeedAmount = 0;

    int upgradeResAmount = 0;

    bool upgradeEnable = false;

    private void Awake()
    {
        for(int i = 0; i < StarTurnOn.transform.childCount; ++i)
        {
            StarTurnOnAvailableList.Add(StarTurnOn.transform.GetChild(i).gameObject);
        }
    }

    public void SetInfoByCharacter(int characterNo)
    {
        var charInfo = Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo);
        // A value of 0 or below means the character has no skill, so the panel is hidden.
        if(charInfo.skill01 > 0)
        {
            this.gameObject.SetActive(true);
            SetInfo(charInfo.skill01);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    public void SetInfo(int skillNo)
    {
        var skillInfo = Immortal<UserDataManager>.instance.GetSkillInfo(skillNo);
        if (skillInfo != null)
        {
            int lv = skillInfo.lv;

            int amount = skillInfo.amount;

            upgradeEnable = false;

            var skillRows = MonoBehaviourSingleton<TableManager>.instance.SkillList[skillNo];
            skillicon.sprite = Resources.Load<Sprite>(skillRows[0].UI);

            // 최대 레벨 체크
            upgradeEnable = false;
            // Rows are indexed by level, so a level equal to or above the row count has no next
            // row. With 3 rows, lv 3 shows MAX and lv 2 uses row 2.
            if(lv+1 > skillRows.Count)
            {
                CurrentFillAmount.fillAmount = 1.0f;
                CardAmount.text = amount.ToString() + "/MAX";
            }
            else
            {
                var currentSkill = skillRows[lv];

                upgradeNeedAmount = currentSkill.UpgradeAmount;
                upgradeResAmount = currentSkill.Price;

                CardAmount.text = amount.ToString() + "/" + currentSkill.UpgradeAmount.ToString();

                if (amount < currentSkill.UpgradeAmount)
                {
                    // Example: 3 of 10 cards gives a fill of 0.3.
                    CurrentFillAmount.fillAmount = (float)amount / (float)currentSkill.UpgradeAmount;
                    upgradeEnable = false;
                }
                else
                {
                    CurrentFillAmount.fillAmount = 1.0f;
                    upgradeEnable = true;
                }
            }

            // Loop
            for (int i=0; i< StarTurnOnAvailableList.Count; ++i)
            {
                // Lights lv - 1 stars: lv 3 turns on the first two, and lv 1 turns on none.
                if (i < lv - 1)
                {
                    StarTurnOnAvailableList[i].SetActive(true);
                }
                else
                {
                    StarTurnOnAvailableList[i].SetActive(false);
                }
            }
        }
        else
        {
            // A skill number without user data hides the whole panel.
            this.gameObject.SetActive(false);
        }

    }

    public void OnUpgrade()
    {
        if(upgradeEnable)
        {

        }
    }
}
