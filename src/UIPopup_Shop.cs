/*
 * Builds the shop list from the table's product entries. Each Open refreshes every row for the
 * requested price type and shows the gold/gem display, and closing restores that display.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopup_Shop : UIPopup
{
	[SerializeField] GameObject contentsParent;
	[SerializeField] GameObject item;

	[SerializeField] GameObject Gold;
	[SerializeField] GameObject Target;

	List<UIScrollItem_ShopItem> itemList = new List<UIScrollItem_ShopItem>();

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
		// Each call instantiates a full set of rows, so calling it again would add a second set.
		// After reparenting, each row is reset to local zero position and unit scale.
		foreach (KeyValuePair<int, TableShopInfo> info in MonoBehaviourSingleton<TableManager>.instance.ShopProductList)
		{
			GameObject listItem = Instantiate(item);
			listItem.transform.SetParent(contentsParent.transform);
			listItem.transform.localPosition = Vector3.zero;
			listItem.transform.localScale = Vector3.one;
			listItem.GetComponent<UIScrollItem_ShopItem>().InitItem(info.Value);
			listItem.SetActive(true);

			itemList.Add(listItem.GetComponent<UIScrollItem_ShopItem>());
		}
	}

	public void Open(ItemPriceType type)
    {
		for(int i = 0; i < itemList.Count; ++i)
        {
			itemList[i].RefreshItem(type);
        }

		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
	}

	public override void ClosePopup()
    {
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(true, true, true);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(true);
	}
};
