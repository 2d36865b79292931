using UnityEngine;
using UnityEngine.UI;
using UnityInApp;

/// <summary>
/// One gold or gem pack of the currency shop; buying adds the amount with its bonus.
/// </summary>
public class UIScrollItem_ShopItem : MonoBehaviour
{
    [SerializeField]
    GameObject Goods;
    [SerializeField]
    Text ItemName;
    [SerializeField]
    Text Amount;
    [SerializeField]
    Text Price;

    TableShopInfo info;

    public void InitItem(TableShopInfo info)
    {
        this.info = info;
        MonoBehaviourSingleton<UIGoodsList>.instance.SetGoodsItem(Goods, info.Goods);
        Amount.text = "x" + (info.Amount + info.BonusAmount);
    }

    /// <summary>
    /// Shows the pack only for its own currency. A store pack shows the store's price, or the table
    /// price while the store has not answered; a gem-priced pack (ProductCategory holds the
    /// ItemPriceType) shows its gems.
    /// </summary>
    public void RefreshItem(ItemPriceType type)
    {
        gameObject.SetActive(info.ItemType == (int)(type == ItemPriceType.gem ? GameObjectType.gem : GameObjectType.gold));

        LanguageInfo word = MonoBehaviourSingleton<TableManager>.instance.GetLanguageWord(info.Name, MonoBehaviourSingleton<GameManager>.instance.GetLanguageType);
        if (word != null)
        {
            ItemName.text = word.Text;
            ItemName.fontSize = word.FontSize;
        }
        else
        {
            ItemName.text = "no data";
        }

        string storePrice = info.ProductCategory == (int)ItemPriceType.gem ? null : MonoBehaviourSingleton<InAppPurchase>.instance.GetPriceInfo(info.ProductCodeGoogle);
        Price.text = storePrice != null ? storePrice : info.Price.ToString();
    }

    /// <summary>
    /// A gem-priced pack is paid here; any other pack goes through the store, and offline purchases
    /// are refused before the store is called.
    /// </summary>
    public void OnBuy()
    {
        if (info.ProductCategory == (int)ItemPriceType.gem)
        {
            if (Immortal<UserDataManager>.instance.GetGem() < info.Price)
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Shop((int)ItemPriceType.gem);
                return;
            }

            Immortal<UserDataManager>.instance.UseGem(info.Price);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(-info.Price);
            AddGoods();
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.OpenPopup_Notice(UIPopupOKStype.OKOnly, 430);
            return;
        }

        MonoBehaviourSingleton<InAppPurchase>.instance.BuyProduct(info.ProductCodeGoogle, (result, product) =>
        {
            if (result == 1)
            {
                AddGoods();
            }
        });
    }

    void AddGoods()
    {
        int amount = info.Amount + info.BonusAmount;
        if (info.ItemType == (int)GameObjectType.gem)
        {
            Immortal<UserDataManager>.instance.AddGem(amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(amount);
        }
        else
        {
            Immortal<UserDataManager>.instance.AddGold(amount);
            MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(amount);
        }
    }
}
