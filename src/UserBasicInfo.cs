/*
 * Serializable pair holding the player's gem and gold totals.
 */
using UnityEngine;

[System.Serializable]
public class UserBasicInfo
{
    public int gem;
    public int gold;
}
