/// <summary>
/// UserMissionRecord.State of a daily step mission.
/// </summary>
public enum MissionState
{
    Completed = 1,
}
