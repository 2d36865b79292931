/*
 * Maps weapon numbers to weapon prefabs, filled in Awake from WeaponList. CreateWeapon
 * instantiates a new copy, or returns null for an unknown number.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponManager : MonoBehaviourSingleton<WeaponManager> {
	[SerializeField]
	GameObject[] WeaponList;

	Dictionary<int, GameObject> weaponDic = new Dictionary<int, GameObject>();

	void Awake()
	{
		base.Awake();
		for (int i = 0; i < WeaponList.Length; i++)
		{
			// Duplicate weapon numbers throw from Dictionary.Add.
			weaponDic.Add(WeaponList[i].GetComponent<Weapon>().GetWeaponNo, WeaponList[i]);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public GameObject CreateWeapon(int weaponNo)
	{
		if(weaponDic.ContainsKey(weaponNo))
		{
			
			return Instantiate(weaponDic[weaponNo]);
		}
		return null;
	}
}
