/// <summary>
/// Item kinds used by tables and rewards; RewardType reuses gold and gem.
/// </summary>
public enum GameObjectType
{
    unknown = 0,
    character = 1,
    weapon = 2,
    skill = 3,
    new_character = 4,
    gold = 5,
    gem = 6,
    chest = 7,
    removeAds = 8,
}
