using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The picked line-up strip beside character select: one card per pick, in pick order.
/// </summary>
public class UIScrollView_CharacterReady : MonoBehaviour
{
    [SerializeField]
    GameObject contentsParent;
    [SerializeField]
    GameObject item;

    List<GameObject> itemList = new List<GameObject>();

    public void InitList()
    {
        item.SetActive(false);
    }

    public void AddItem(int characterNo)
    {
        GameObject listItem = Instantiate(item);
        listItem.SetActive(true);
        listItem.GetComponent<UICardCharacter>().SetInfo(characterNo);
        listItem.transform.SetParent(contentsParent.transform);
        itemList.Add(listItem);
    }

    /// <summary>
    /// pickIndex is the position in the pick order; later picks move up one.
    /// </summary>
    public void RemoveItem(int pickIndex)
    {
        Destroy(itemList[pickIndex]);
        itemList.RemoveAt(pickIndex);
    }

    public int GetSelectItemCount()
    {
        return itemList.Count;
    }

    public void ResetList()
    {
        for (int i = 0; i < itemList.Count; ++i)
        {
            Destroy(itemList[i]);
        }
        itemList.Clear();
    }
}
