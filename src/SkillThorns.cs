/*
 * Holds level-scaled damage and duration settings for a thorns skill. Both getters treat levels
 * outside 1 to the array length as level 1, and damage entries are percentages of DefaultDamage.
 */
using UnityEngine;

public class SkillThorns : Skill
{
	[SerializeField]
	private float DefaultDamage;
	[SerializeField]
	private float[] DamageLv;

	[SerializeField]
	private float[] Duration;
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public float GetDamage(int lv)
	{
		if (lv < 1 || lv > DamageLv.Length)
			lv = 1;
		return DefaultDamage * (DamageLv[lv - 1] * 0.01f);
	}

	public float GetDuration(int lv)
	{
		if (lv < 1 || lv > Duration.Length)
			lv = 1;
		return Duration[lv - 1];
	}

}
