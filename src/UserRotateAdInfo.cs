/*
 * Serializable reward number and start time for the rotating ad reward.
 */
using UnityEngine;

[System.Serializable]
public class UserRotateAdInfo
{
    public int rewardNo;
    public int startTime;
}
