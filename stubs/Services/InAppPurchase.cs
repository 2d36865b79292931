// Stand-in for the store's in-app billing (remove ads and the gold/gem packs): no store here, so every
// purchase is answered unpaid unless a test has called SetPaid.
using System;
using UnityEngine;

namespace UnityInApp
{
    public class InAppPurchase : MonoBehaviourSingleton<InAppPurchase>
    {
        public static string kProductID_RemoveAds = "remove_ads";

        bool paid;

        /// <summary>
        /// For tests only (Game.csproj names them a friend): the store answers paid from now on.
        /// </summary>
        internal void SetPaid()
        {
            paid = true;
        }

        public void Init()
        {
            Debug.Log("InAppPurchase Init: no store");
        }

        public string GetPriceInfo(string productId)
        {
            Debug.Log("InAppPurchase GetPriceInfo " + productId + ": store not loaded");
            return null;
        }

        public void BuyRemoveAds(Action<int, string> result)
        {
            BuyProduct(kProductID_RemoveAds, result);
        }

        public void BuyProduct(string productId, Action<int, string> result)
        {
            Debug.Log("InAppPurchase Buy " + productId + ": " + (paid ? "paid" : "unpaid"));
            result(paid ? 1 : 0, productId);
        }

        public void RestorePurchases(Action<int> result)
        {
            Debug.Log("InAppPurchase RestorePurchases: " + (paid ? "paid" : "unpaid"));
            result(paid ? 1 : 0);
        }
    }
}
