/// <summary>
/// Mission state kept under its own name, equal to MissionState.Completed.
/// </summary>
public enum UserDailyMissionState
{
    complet = MissionState.Completed,
}
