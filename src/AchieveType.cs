/// <summary>
/// Kinds of achievement counters, numbered the same as DailyMissionType.
/// </summary>
public enum AchieveType
{
    BattleWin = 1,
    DoBattle = 2,
    OpenChest = 3,
    Upgrade = 4,
}
