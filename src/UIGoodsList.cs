/*
 * Pools goods prefabs loaded from Resources under goodsPath and places one instance under a holder
 * object. SetGoodsItem keeps the holder's first child if its name matches the wanted goods.
 * Otherwise it returns that child to the pool and takes a pooled or new instance. Pooling is keyed
 * by GameObject name, and GetGoodsItem names each new instance after its goods name, so a reused
 * instance stays matched to its prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGoodsList : MonoBehaviourSingleton<UIGoodsList> {

    public string goodsPath = @"Prefab\UI\Goods\";

    /// <summary>
    /// Idle instances per goods name; each one is inactive and parented to this object.
    /// </summary>
    Dictionary<string, List<GameObject>> goodsList = new Dictionary<string, List<GameObject>>();

    /// <summary>
    /// Only the holder's first child is checked, and any further children are left alone. A placed
    /// item is reset to zero local position and unit scale so it sits centered in the holder.
    /// </summary>
    public GameObject SetGoodsItem(GameObject Goods, string goodsName)
    {
        GameObject Item = null;
        var needNewItem = true;
        if(Goods.transform.childCount > 0)
        {
            Item = Goods.transform.GetChild(0).gameObject;
            if(Goods.transform.GetChild(0).gameObject.name != goodsName)
            {
                ReturnGoodsItem(Goods.transform.GetChild(0).gameObject);
            }
            else
            {
                needNewItem = false;
            }
        }
        if(needNewItem)
        {
            Item = GetGoodsItem(goodsName);
            Item.SetActive(true);
            Item.transform.SetParent(Goods.transform);
            Item.transform.localPosition = Vector3.zero;
            Item.transform.localScale = Vector3.one;
        }
        return Item;
    }

    /// <summary>
    /// Works like the string overload, keyed by createGoods.name; createGoods itself is never
    /// placed, only a pooled or loaded instance with that name.
    /// </summary>
    public GameObject SetGoodsItem(GameObject Goods, GameObject createGoods)
    {
        GameObject Item = null;
        var needNewItem = true;
        if(Goods.transform.childCount > 0)
        {
            Item = Goods.transform.GetChild(0).gameObject;
            if(Goods.transform.GetChild(0).gameObject.name != createGoods.name)
            {
                ReturnGoodsItem(Goods.transform.GetChild(0).gameObject);
            }
            else
            {
                needNewItem = false;
            }
        }
        if(needNewItem)
        {
            Item = GetGoodsItem(createGoods.name);
            Item.SetActive(true);
            Item.transform.SetParent(Goods.transform);
            Item.transform.localPosition = Vector3.zero;
            Item.transform.localScale = Vector3.one;
        }
        return Item;
    }

    GameObject GetGoodsItem(string goods)
    {
        // A key can exist with an empty list once its pooled items are all taken out, so both the
        // missing-key and empty-list cases load a new instance.
        if(goodsList.ContainsKey(goods))
        {
            if(goodsList[goods].Count == 0)
            {
                var go = Instantiate(Resources.Load<GameObject>(goodsPath + goods));
                go.name = goods;
                return go;
            }
            else
            {
                var go = goodsList[goods][0];
                go.SetActive(true);
                goodsList[goods].RemoveAt(0);
                return go;
            }
        }
        else
        {
            var go = Instantiate(Resources.Load<GameObject>(goodsPath + goods));
            go.name = goods;
            return go;
        }
    }

    void ReturnGoodsItem(GameObject goods)
    {
        goods.SetActive(false);
        // Reparenting under the pool owner takes the item out of its holder, so the holder's
        // childCount no longer includes it.
        goods.transform.SetParent(gameObject.transform);

        var goodsName = goods.name;

        if(goodsList.ContainsKey(goodsName))
        {
            goodsList[goodsName].Add(goods);
        }
        else
        {
            var pool = new List<GameObject>();
            pool.Add(goods);
            goodsList.Add(goodsName, pool);
        }
    }
}
