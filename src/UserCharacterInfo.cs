/*
 * Serializable progress for one owned character; weaponLv indexes the weapon table rows.
 */
using UnityEngine;

[System.Serializable]
public class UserCharacterInfo
{
    public int characterNo;
    public int lv;
    public int skill01;
    public int skill02;
    public int amount;
    public int weaponLv;
    public int weaponAmount;
}
