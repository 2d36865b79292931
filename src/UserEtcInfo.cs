/*
 * Serializable settings and counters stored as ints, including the sound, notification and
 * language choices.
 */
using UnityEngine;

[System.Serializable]
public class UserEtcInfo
{
    public int soundState;
    public int notificationState;
    public int languageType;
    public int reviewState;
    public int gameRunCount;
    public int buyRemoveAds;
    public int changeNickNameCount;
}
