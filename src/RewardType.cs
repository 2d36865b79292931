/// <summary>
/// Reward currencies, sharing values with GameObjectType so the two cast cleanly.
/// </summary>
public enum RewardType
{
    gold = GameObjectType.gold,
    gem = GameObjectType.gem,
}
