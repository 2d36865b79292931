/// <summary>
/// Names the ad placements: shop, game end, rotating reward and revives.
/// </summary>
public enum AdsType
{
    shopChest,
    shopCard,
    gameEndReward,
    gameEndSkip,
    rotateReward,
    gameReviveBattle,
    gameReviveTag,
    gameReviveWorldTour,
}
