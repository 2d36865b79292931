using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World tour round list. The centred round is announced as WorldTourRoundChange (param1 round No);
/// round No r sits at index r - 1, as the table's rounds run 1..max.
/// </summary>
public class UIScrollView_WorldTourRound : UIScrollViewBase
{
    [SerializeField]
    float itemSpace = 2f;

    List<UIScrollItem_WorldTourRound> itemList = new List<UIScrollItem_WorldTourRound>();
    UIScrollItem_WorldTourRound currentItem = null;

    public void InitList()
    {
        foreach (KeyValuePair<int, TableWorldTourInfo> info in MonoBehaviourSingleton<TableManager>.instance.WorldTourList)
        {
            GameObject listItem = Instantiate(item);
            listItem.SetActive(true);
            listItem.GetComponent<UIScrollItem_WorldTourRound>().InitItem(info.Value);
            listItem.transform.SetParent(contentsParent.transform);
            listItem.transform.localPosition = new Vector3(itemList.Count * itemSpace, 0f, 0f);
            itemList.Add(listItem.GetComponent<UIScrollItem_WorldTourRound>());
        }
        totalItemCount = itemList.Count;
    }

    /// <summary>
    /// Redraws the rounds for the current progress and centres round + offset; the centred round is
    /// announced again next frame.
    /// </summary>
    public void SetRoundPosition(int round, int offset)
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            itemList[i].InitItem(MonoBehaviourSingleton<TableManager>.instance.WorldTourList[i + 1]);
        }
        selectItem = null;

        GameObject target = GetSelectItem(round - 1 + offset);
        if (target != null)
        {
            Vector3 pos = contentsParent.transform.position;
            pos.x += contentsCenter.transform.position.x - target.transform.position.x;
            contentsParent.transform.position = pos;
        }
    }

    /// <summary>
    /// The tile of the round the player plays next, the last one once the tour is cleared.
    /// </summary>
    public GameObject GetStartEnableRound()
    {
        return GetSelectItem(Mathf.Min(Immortal<UserDataManager>.instance.GetCurrentWorldTourRoundNo(), totalItemCount) - 1);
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
            currentItem.SetSelect(false);
        }
        selectIndex = index;
        currentItem = itemList[index];
        selectItem = currentItem.gameObject;
        currentItem.SetSelect(true);

        UIMessage message = new UIMessage();
        message.messageID = UIMessageDefine.WorldTourRoundChange;
        message.param1 = index + 1;
        Immortal<UIMessageProcess>.instance.ProcessMessage(message);
    }
}
