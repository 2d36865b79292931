using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill list of the upgrade page. The centred skill is announced as SkillChange (param1 skill No).
/// </summary>
public class UIScrollView_Skill : UIScrollViewBase
{
    [SerializeField]
    float itemSpace = 2f;

    List<GameObject> itemList = new List<GameObject>();
    List<int> skillNoList = new List<int>();

    /// <summary>
    /// One card per table skill, in table order.
    /// </summary>
    public void InitList()
    {
        foreach (KeyValuePair<int, List<TableSkillInfo>> info in MonoBehaviourSingleton<TableManager>.instance.SkillList)
        {
            GameObject listItem = Instantiate(item);
            listItem.SetActive(true);
            listItem.GetComponent<UICardSkill>().SetInfo(info.Key);
            listItem.transform.SetParent(contentsParent.transform);
            listItem.transform.localPosition = new Vector3(itemList.Count * itemSpace, 0f, 0f);
            itemList.Add(listItem);
            skillNoList.Add(info.Key);
        }
        totalItemCount = itemList.Count;
    }

    public int GetCurrentSelectSkillIndex()
    {
        return skillNoList[selectIndex];
    }

    /// <summary>
    /// A skill is worn by one character at a time: the centred skill leaves whoever had it and
    /// replaces characterNo's skill.
    /// </summary>
    public void EquipSkill(int characterNo)
    {
        int skillNo = skillNoList[selectIndex];
        int prevCharacterNo = Immortal<UserDataManager>.instance.GetSkillAttachCharacter(skillNo);
        if (prevCharacterNo > 0)
        {
            Immortal<UserDataManager>.instance.GetCharacterInfo(prevCharacterNo).skill01 = 0;
        }
        Immortal<UserDataManager>.instance.GetCharacterInfo(characterNo).skill01 = skillNo;
        Immortal<UserDataManager>.instance.Save();
    }

    protected override GameObject GetSelectItem(int index)
    {
        if (index < 0 || index >= itemList.Count)
        {
            return null;
        }
        return itemList[index];
    }

    protected override void ChangeSelectItem(int index)
    {
        selectIndex = index;
        selectItem = itemList[index];

        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.SkillChange;
        message.param1 = skillNoList[index];
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }
}
