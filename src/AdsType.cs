public enum AdsType
{
    openChest,
    shopChest,
    shopCard,
    gameEndReward,
    gameEndSkip,
    rotateReward,
    gameReviveBattle,
    gameReviveTag,
    gameReviveWorldTour,
}
