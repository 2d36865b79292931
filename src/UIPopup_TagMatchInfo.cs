/*
 * Lists tag-match rewards from the table, one instantiated row per entry, and refreshes every row
 * each time the popup becomes active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_TagMatchInfo : UIPopup
{
	[SerializeField] GameObject contentsParent;
	[SerializeField] GameObject item;

	List<UIScrollItem_TagMatchReward> itemList = new List<UIScrollItem_TagMatchReward>();

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void InitList()
    {
		foreach (KeyValuePair<int, TableTagMatchRewardInfo> info in MonoBehaviourSingleton<TableManager>.instance.TagMatchRewardList)
		{
			// A second InitList call would add a duplicate set of rows.
			GameObject listItem = Instantiate(item);
			listItem.transform.SetParent(contentsParent.transform);
			listItem.transform.localPosition = Vector3.zero;
			listItem.transform.localScale = Vector3.one;
			listItem.GetComponent<UIScrollItem_TagMatchReward>().InitItem(info.Value);
			listItem.SetActive(true);
			
			itemList.Add(listItem.GetComponent<UIScrollItem_TagMatchReward>());
		}
	}

	/// <summary>
	/// Runs on every activation; before InitList the list is empty and nothing is refreshed.
	/// </summary>
	public void OnEnable()
    {
		for(int i = 0; i < itemList.Count; ++i)
        {
			itemList[i].RefreshItem();
		}
	}
};
