/*
 * Recycles GameObjects through lists of inactive instances keyed by name. GetItem takes the first
 * stored instance under the prefab's name, or instantiates a copy renamed to match. ReturnItem
 * deactivates an object, parents it under the pool and stores it under its name. Reuse works only
 * when returned names equal prefab names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviourSingleton<GameObjectPool> {
    private Dictionary<string, List<GameObject>> itemList = new Dictionary<string, List<GameObject>>();

    public GameObject GetItem(GameObject item) {
        String itemKey = item.name;
        if (itemList.ContainsKey(itemKey)) {
            if (itemList[itemKey].Count == 0) {
                GameObject objectInScene = Instantiate(item);
                objectInScene.SetActive(true);
                // Instantiate adds "(Clone)" to the name; restoring it keeps the key used on
                // return equal to the key looked up here.
                objectInScene.name = item.name;
                return objectInScene;
            }
            else {
                GameObject objectInScene = itemList[itemKey][0];
                objectInScene.SetActive(true);
                // Reused objects are still parented under the pool; only their active state is
                // restored here.
                itemList[itemKey].RemoveAt(0);
                return objectInScene;
            }
        }
        else {
            GameObject objectInScene = Instantiate(item);
            objectInScene.SetActive(true);
            objectInScene.name = item.name;
            return objectInScene;
        }
    }

    public void ReturnItem(GameObject item) {
        item.SetActive(false);
        item.transform.SetParent(this.gameObject.transform);
        String itemKey = item.name;
        if (itemList.ContainsKey(itemKey)) {
            itemList[itemKey].Add(item);
        }
        else {
            List<GameObject> tempList = new List<GameObject>();
            tempList.Add(item);
            itemList.Add(itemKey, tempList);
        }
    }
}
