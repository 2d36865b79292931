/*
 * Serializable count of owned chests for one chest number.
 */
using UnityEngine;

[System.Serializable]
public class UserChestInfo
{
    public int chestNo;
    public int amount;
}
