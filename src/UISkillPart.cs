/*
 * Skill detail panel that reacts to SkillChange messages. It fills the name and description from
 * the language table for the current language. It shows the equip button only when the player owns
 * the skill and the skill is attached to a character other than the selected one.
 * SetCurrentCharacter should run before messages arrive, because both the button check and
 * OnSelectSkill use that character. OnSelectSkill plays a click, asks the scroll view to equip its
 * current skill for the character, then hides the button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISkillPart : MonoBehaviour
{
    [SerializeField]
    private Text skillName;

    [SerializeField]
    private Text skillDesc;

    [SerializeField]
    private UIScrollView_Skill SkillScrollView;

    [SerializeField]
    private GameObject empty;

    [SerializeField]
    private GameObject buttonEquip;

    /// <summary>
    /// Stays 0 until SetCurrentCharacter is called.
    /// </summary>
    int selectCharacterNo = 0;

    public void Init()
    {
        SkillScrollView.InitList();
    }

    public void SetCurrentCharacter(int characterNo)
    {
        selectCharacterNo = characterNo;
    }

    public void OnSelectSkill()
    {
        // 선택 사운드
        MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();

        var skill = SkillScrollView.GetCurrentSelectSkillIndex();

        SkillScrollView.EquipSkill(selectCharacterNo);

        buttonEquip.SetActive(false);
    }

    public void OnEnable()
    {
        // Hidden again on every enable.
        empty.SetActive(false);
    }

    public void OnMessage(UIMessage message)
    {
        if(message.messageID == UIMessageDefine.SkillChange)
        {
            var skillNo = message.param1;

            // Unknown skill numbers leave the texts and the button as they were.
            if(MonoBehaviourSingleton<TableManager>.instance.SkillList.ContainsKey(skillNo))
            {
                List<TableSkillInfo> skillRows = MonoBehaviourSingleton<TableManager>.instance.SkillList[skillNo];

                // The first row holds the name and description keys. A missing word shows "no
                // data" and keeps the previous font size.
                var nameWord = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(skillRows[0].Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if(nameWord != null)
                {
                    skillName.text = nameWord.Text;
                    skillName.fontSize = nameWord.FontSize;
                }
                else
                {
                    skillName.text = "no data";
                }

                var descWord = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(skillRows[0].Desc, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
                if (descWord != null)
                {
                    skillDesc.text = descWord.Text;
                    skillDesc.fontSize = descWord.FontSize;
                }
                else
                {
                    skillDesc.text = "no data";
                }

                // 소유 체크
                if(Immortal<UserDataManager>.instance.GetSkillInfo(skillNo) != null)
                {
                    // An owned skill already attached to this character needs no equip button.
                    if (Immortal<UserDataManager>.instance.GetSkillAttachCharacter(skillNo) == selectCharacterNo)
                    {
                        buttonEquip.SetActive(false);
                    }
                    else
                    {
                        buttonEquip.SetActive(true);
                    }
                }
                else
                {
                    buttonEquip.SetActive(false);
                }
            }
        }
    }

}
