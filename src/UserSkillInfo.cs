/*
 * Serializable progress for one skill: its number, level and owned amount.
 */
using UnityEngine;

[System.Serializable]
public class UserSkillInfo
{
    public int skillNo;
    public int lv;
    public int amount;
}
