using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character list of the select page and the training popup. The centred character is announced
/// as CharacterInfo (param1 character No, param2 slot) for the lobby panels and the select page,
/// and as SelectCharacter for the training popup.
/// </summary>
public class UIScrollView_Character : UIScrollViewBase
{
    [SerializeField]
    float itemSpace = 2f;

    List<UIScrollItem_Character> itemList = new List<UIScrollItem_Character>();
    UIScrollItem_Character currentItem = null;

    /// <summary>
    /// One tile per table character, slot i at i * itemSpace along the list.
    /// </summary>
    public void InitList()
    {
        foreach (KeyValuePair<int, TableCharacterInfo> info in MonoBehaviourSingleton<TableManager>.instance.CharacterList)
        {
            GameObject listItem = Instantiate(item);
            listItem.SetActive(true);
            listItem.GetComponent<UIScrollItem_Character>().InitItem(itemList.Count, info.Value);
            listItem.transform.SetParent(contentsParent.transform);
            listItem.transform.localPosition = new Vector3(itemList.Count * itemSpace, 0f, 0f);
            itemList.Add(listItem.GetComponent<UIScrollItem_Character>());
        }
        totalItemCount = itemList.Count;
    }

    /// <summary>
    /// Clears every marker and redraws the tiles; the centred one is announced again next frame.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            itemList[i].RefreshItem();
            itemList[i].SelectItemP1(false, "");
            itemList[i].SelectItemP2(false);
        }
        currentItem = null;
        selectItem = null;
    }

    public void SelectItemP1(int slot, bool enable, string no)
    {
        itemList[slot].SelectItemP1(enable, no);
    }

    public void SelectItemP2(int slot, bool enable)
    {
        itemList[slot].SelectItemP2(enable);
    }

    public int GetCurrentSelectCharacterIndex()
    {
        return currentItem != null ? currentItem.GetCharacterIndex() : -1;
    }

    /// <summary>
    /// -1 while nothing is highlighted.
    /// </summary>
    public int GetCurrentSelectSlotIndex()
    {
        return currentItem != null ? currentItem.GetSlotIndex() : -1;
    }

    public void RefreshCurrentItem()
    {
        currentItem.RefreshItem();
        currentItem.SetScale(true);
        currentItem.SetSelect(true);
    }

    public int GetCharacterIndex(int slot)
    {
        return itemList[slot].GetCharacterIndex();
    }

    protected override GameObject GetSelectItem(int index)
    {
        if (index < 0 || index >= itemList.Count)
        {
            return null;
        }
        return itemList[index].gameObject;
    }

    protected override void ChangeSelectItem(int index)
    {
        if (currentItem != null)
        {
            currentItem.SetScale(false);
            currentItem.SetSelect(false);
        }
        selectIndex = index;
        currentItem = itemList[index];
        selectItem = currentItem.gameObject;
        currentItem.SetScale(true);
        currentItem.SetSelect(true);

        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.CharacterInfo;
        message.param1 = currentItem.GetCharacterIndex();
        message.param2 = currentItem.GetSlotIndex();
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);

        message = new UIMessage();
        message.messageID = UIMessageDefine.SelectCharacter;
        message.param1 = currentItem.GetCharacterIndex();
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }
}
