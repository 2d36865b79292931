/*
 * Pools skill objects by SkillType. Start indexes the SkillList prefabs by the type their Skill
 * component reports. CreateSkillItem hands out a pooled or freshly instantiated copy and records
 * it in allocList. ReturnSkillItem deactivates a copy, parents it under this manager and queues it
 * for reuse. Skills that return themselves and the bulk cleanup in FreeAllocList both end in
 * ReturnSkillItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoBehaviourSingleton<SkillManager> {
	[SerializeField]
	private GameObject[] SkillList;
	Dictionary<SkillType, GameObject> skillDic = new Dictionary<SkillType, GameObject>();
	Dictionary<SkillType, List<GameObject>> skillInstanceList = new Dictionary<SkillType, List<GameObject>>();
	List<GameObject> allocList = new List<GameObject>();
	void Start () {
		for (int i = 0; i < SkillList.Length; i++)
		{
			// Each prefab must carry a Skill component and a distinct SkillType, because
			// Dictionary.Add throws on a repeated key.
			skillDic.Add(SkillList[i].GetComponent<Skill>().GetSkillType, SkillList[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public GameObject GetSkill_Info(SkillType skillType)
	{
		if(skillDic.ContainsKey(skillType))
		{
			return skillDic[skillType];
		}
		return null;
	}

	public GameObject CreateSkillItem(SkillType skillType)
	{
		if(skillDic.ContainsKey(skillType))
		{
			GameObject item = GetSkillItem(skillType);
			allocList.Add(item);
			return item;
		}
		return null;
	}

	GameObject GetSkillItem(SkillType skillType)
	{
		if(skillInstanceList.ContainsKey(skillType))
		{
			// The entry is created on the first return of that type and can be emptied again by
			// reuse, so both the missing and the empty case instantiate a new copy.
			if(skillInstanceList[skillType].Count == 0)
			{
				return Instantiate(skillDic[skillType]);
			}
			else
			{
				GameObject item = skillInstanceList[skillType][0];
				item.SetActive(true);
				skillInstanceList[skillType].RemoveAt(0);
				return item;
			}
		}
		else
		{
			return Instantiate(skillDic[skillType]);
		}
	}

	public void ReturnSkillItem(GameObject skill)
	{
		allocList.Remove(skill);
		skill.SetActive(false);
		skill.transform.SetParent(this.gameObject.transform);
		SkillType skillType = skill.GetComponent<Skill>().GetSkillType;
		if(skillInstanceList.ContainsKey(skillType))
		{
			skillInstanceList[skillType].Add(skill);
		}
		else
		{
			List<GameObject> skillList = new List<GameObject>();
			skillList.Add(skill);
			skillInstanceList.Add(skillType, skillList); 	
		}
			
	}
	public void FreeAllocList()
	{
		// Iterates backwards because ReturnSkillItem removes each item from allocList during the
		// loop.
		for(int i = allocList.Count - 1; i >= 0; i--)
		{
			ReturnSkillItem(allocList[i]);
		}
		allocList.Clear();
	}
}
