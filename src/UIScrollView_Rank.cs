using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ranking list, one row per entry of the list the popup keeps appending to, row i at
/// -i * itemSpace. Centring the first row asks for the previous page, the last row for the next.
/// </summary>
public class UIScrollView_Rank : UIScrollViewBase
{
    [SerializeField]
    float itemSpace = 2f;

    List<UIScrollItem_RankItem> itemList = new List<UIScrollItem_RankItem>();
    List<HighscoreRankUserInfo> rankList = new List<HighscoreRankUserInfo>();
    Action prevPage;
    Action nextPage;

    public void InitList()
    {
        item.SetActive(false);
    }

    public void SetPageCallback(Action prev, Action next)
    {
        prevPage = prev;
        nextPage = next;
    }

    public void SetRankInfo(List<HighscoreRankUserInfo> list)
    {
        rankList = list;
        UpdateRankInfo();
    }

    /// <summary>
    /// Shows every entry of the kept list, adding rows as it grows and hiding rows it no longer
    /// fills.
    /// </summary>
    public void UpdateRankInfo()
    {
        for (int i = 0; i < itemList.Count || i < rankList.Count; ++i)
        {
            if (i == itemList.Count)
            {
                GameObject listItem = Instantiate(item);
                listItem.SetActive(true);
                listItem.transform.SetParent(contentsParent.transform);
                listItem.transform.localPosition = new Vector3(0f, -i * itemSpace, 0f);
                itemList.Add(listItem.GetComponent<UIScrollItem_RankItem>());
            }
            itemList[i].gameObject.SetActive(i < rankList.Count);
            if (i < rankList.Count)
            {
                itemList[i].SetRankInfo(rankList[i]);
            }
        }
        totalItemCount = rankList.Count;
    }

    protected override GameObject GetSelectItem(int index)
    {
        if (index < 0 || index >= totalItemCount)
        {
            return null;
        }
        return itemList[index].gameObject;
    }

    protected override void ChangeSelectItem(int index)
    {
        selectIndex = index;
        selectItem = itemList[index].gameObject;

        if (index == totalItemCount - 1)
        {
            nextPage();
        }
        else if (index == 0)
        {
            prevPage();
        }
    }
}
