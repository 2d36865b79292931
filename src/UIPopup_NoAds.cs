/*
 * Popup for the remove-ads purchase: it shows a price and, on a successful buy, records the
 * purchase and grants bonus gems and gold. Awake places a copy of the goods display under
 * goodsBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_NoAds : UIPopup
{
    [SerializeField]
    private Text price;
    [SerializeField]
    private GameObject goodsBase;
    [SerializeField]
    private GameObject goodsAND;
    [SerializeField]
    private GameObject goodsIOS;

    private void Awake()
    {
        // The copy is made active, parented and reset to the base's origin at unit scale.
        GameObject createEffect = Instantiate(goodsAND);
        createEffect.SetActive(true);
        createEffect.transform.SetParent(goodsBase.transform);
        createEffect.transform.localPosition = Vector3.zero;
        createEffect.transform.localScale = Vector3.one;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Prefers the store's price string; if that is null it falls back to the table's Price1, and
    /// if both are missing the label keeps its current text.
    /// </summary>
    public void SetInfo()
    {
        string strPrice = MonoBehaviourSingleton<UnityInApp.InAppPurchase>.instance.GetPriceInfo(UnityInApp.InAppPurchase.kProductID_RemoveAds);
        if (strPrice != null)
        {
            price.text = strPrice;
        }
        else
        {
            TableChestShopInfo info = MonoBehaviourSingleton<TableManager>.instance.RemoveAdsProductInfo;
            if (info != null)
            {
                price.text = info.Price1.ToString();
            }
        }

    }


    /// <summary>
    /// The popup closes right after the purchase starts, without waiting; the grant runs later in
    /// the callback.
    /// </summary>
    public void OnBuy()
    {
        MonoBehaviourSingleton<UnityInApp.InAppPurchase>.instance.BuyRemoveAds((int result, string product) => {
            if (result == 1)
            {
                // Result 1 marks ads as removed and adds 100 gems and 5000 gold, passing the same
                // amounts to the currency bar.
                Immortal<UserDataManager>.instance.SetBuyRemoveAdsState(1);
                Immortal<UserDataManager>.instance.AddGem(100);
                MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGem(100);
                Immortal<UserDataManager>.instance.AddGold(5000);
                MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.RefreshGold(5000);
            }
        });
        OnClosePopup();
    }
}
