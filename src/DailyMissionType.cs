/// <summary>
/// Daily mission kinds, numbered the same as AchieveType.
/// </summary>
public enum DailyMissionType
{
    battleWin = 1,
    doBattle = 2,
    openChest = 3,
    upgrade = 4,
}
