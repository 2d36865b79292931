/*
 * Serializable daily mission state. Each UserMissionRecord holds one mission's type, target,
 * record and state, and UserDailyMissionInfo groups the records under a day value.
 */
using UnityEngine;

[System.Serializable]
public class UserMissionRecord
{
    public int MissionNo;
    public DailyMissionType MissionType;
    public int MissionTarget;
    public int MissionRecord;
    public int State;
}

[System.Serializable]
public class UserDailyMissionInfo
{
    public int day;
    public int completeMissionNo;
    public int completeMissionState;
    public UserMissionRecord[] missionInfo;
}
