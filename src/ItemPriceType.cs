/// <summary>
/// How a shop item is paid for; currency values start at 11.
/// </summary>
public enum ItemPriceType
{
    none = 0,
    inapp = 1,
    showAds = 2,
    gem = 11,
    gold = 12,
}
