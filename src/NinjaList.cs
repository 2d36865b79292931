/*
 * Singleton holding ninja and lobby-enemy prefabs, addressed by 1-based index, plus a pool of
 * spawned ninjas keyed by name. GetNinja hands out a pooled instance when one exists for that
 * prefab, or instantiates a new one. ReturnNinja deactivates an instance and files it back under
 * its name. That name must match the prefab's, which GetNinja ensures by renaming new copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NinjaList : MonoBehaviourSingleton<NinjaList>
{
    [SerializeField]
    private GameObject[] ninjaList;
    [SerializeField]
    private GameObject[] lobbyEnemyList;
    /// <summary>
    /// Inactive ninjas waiting for reuse, keyed by prefab name; each list is taken from the front.
    /// </summary>
    private Dictionary<string, List<GameObject>> ninjaInstanceList = new Dictionary<string, List<GameObject>>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public int TotalNinjaCount()
    {
        return ninjaList.Length;
    }

    public GameObject CreateNinja(int ninjaIndex)
    {
        // Index 1 maps to ninjaList[0]; an index of 0, or one above the length, throws.
        GameObject ninja = GameObject.Instantiate(ninjaList[ninjaIndex - 1]);
        // Switching the copy on and then off leaves it inactive after one activation, so its Awake
        // has run even if the prefab is saved inactive.
        ninja.SetActive(true);
        ninja.SetActive(false);
        return ninja;
    }

    public int GetNinjaHP(int ninjaIndex, int lv)
    {
        // Reads HP from the prefab's NinjaProperty without instantiating, truncated to int.
        return (int)ninjaList[ninjaIndex - 1].GetComponent<NinjaProperty>().GetHP(lv);
    }

    public GameObject GetNinja(int ninjaIndex)
    {
        GameObject ninja = ninjaList[ninjaIndex - 1];
        if (ninjaInstanceList.ContainsKey(ninja.name))
        {
            if (ninjaInstanceList[ninja.name].Count == 0)
            {
                GameObject go = GameObject.Instantiate(ninja);
                go.SetActive(true);
                // Dropping Unity's "(Clone)" suffix keeps the pool key equal to the prefab name.
                go.name = ninja.name;
                return go;
            }
            // A reused instance keeps the parent ReturnNinja gave it.
            GameObject instance = ninjaInstanceList[ninja.name][0];
            instance.SetActive(true);
            ninjaInstanceList[ninja.name].RemoveAt(0);
            return instance;
        }
        else
        {
            GameObject go = GameObject.Instantiate(ninja);
            go.SetActive(true);
            go.name = ninja.name;
            return go;
        }
    }

    public void ReturnNinja(GameObject ninja)
    {
        ninja.SetActive(false);
        ninja.transform.SetParent(gameObject.transform);
        string key = ninja.name;
        if (ninjaInstanceList.ContainsKey(key))
        {
            ninjaInstanceList[key].Add(ninja);
        }
        else
        {
            List<GameObject> pool = new List<GameObject>();
            pool.Add(ninja);
            ninjaInstanceList.Add(key, pool);
        }
    }

    public GameObject CreateLobbyEnemy(int index)
    {
        return GameObject.Instantiate(lobbyEnemyList[index-1]);
    }
}
