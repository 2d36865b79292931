/*
 * Wraps Unity Ads rewarded placements for the game's ad types. InitAds starts the SDK. CheckReady
 * maps an AdsType to a placement name and asks whether that placement can show. ShowRewardedAd
 * shows the placement and reports back through a stored callback: 1 for a finished ad, and 0 for
 * an ad that was skipped, failed or not ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviourSingleton<UnityAds>
{
    /// <summary>
    /// Holds only the latest caller's callback. A second ShowRewardedAd call before the first ad
    /// ends replaces it, and HandleShowResult then answers the newer caller.
    /// </summary>
    System.Action<int> showAdsEnd;

    // Start is called before the first frame update
    void Start()
    {

    }


    // Update is called once per frame
    void Update()
    {

    }


    public void InitAds()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    public bool CheckReady(AdsType adsType)
    {
        string placement = "";
        // ShowRewardedAd repeats this mapping, so a placement changed in one switch must be
        // changed in the other. Otherwise readiness is checked for a different placement from the
        // one shown.
        switch (adsType)
        {
        case AdsType.shopChest:
            placement = "ShopChest";
            break;
        case AdsType.shopCard:
            placement = "ShopCard";
            break;
        case AdsType.gameEndReward:
            placement = "GameEnd";
            break;
        case AdsType.rotateReward:
            placement = "RotateReward";
            break;
        case AdsType.gameEndSkip:
            placement = "GamdEnd_Skip";
            break;
        case AdsType.gameReviveWorldTour:
            placement = "GameRevive";
            break;
        case AdsType.gameReviveBattle:
            placement = "GameRevive_battle";
            break;
        case AdsType.gameReviveTag:
            placement = "GameRevive_tag";
            break;
        }

        return Advertisement.IsReady(placement);
        
    }

    public void ShowRewardedAd(AdsType adsType, System.Action<int> result)
    {
        showAdsEnd = result;

        string placement = "";
        switch (adsType)
        {
        case AdsType.shopChest:
            placement = "ShopChest";
            break;
        case AdsType.shopCard:
            placement = "ShopCard";
            break;
        case AdsType.gameEndReward:
            placement = "GameEnd";
            break;
        case AdsType.rotateReward:
            placement = "RotateReward";
            break;
        case AdsType.gameEndSkip:
            placement = "GamdEnd_Skip";
            break;
        case AdsType.gameReviveWorldTour:
            placement = "GameRevive";
            break;
        case AdsType.gameReviveBattle:
            placement = "GameRevive_battle";
            break;
        case AdsType.gameReviveTag:
            placement = "GameRevive_tag";
            break;
        }
        
        // check placementId is ready               
        if (Advertisement.IsReady(placement))
        {
            // HandleShowResult runs when the SDK reports how the ad ended.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(placement, options);
        }
        else
        {
            // When the placement is not ready, 0 is reported at once and nothing is shown, so
            // callers get an answer on both paths.
            if (showAdsEnd != null)
            {
                showAdsEnd(0);
            }
        }
        
    }

    void HandleShowResult(ShowResult result)
    {
        // Only Finished passes 1, while Skipped and Failed pass 0, and in each case a null
        // callback is skipped.
        switch (result)
        {
        case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
            if (showAdsEnd != null)
            {
                showAdsEnd(1);
            }
            break;
        case ShowResult.Skipped:
            Debug.Log("The ad was skipped before reaching the end.");
            if (showAdsEnd != null)
            {
                showAdsEnd(0);
            }
            break;
        case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
            if (showAdsEnd != null)
            {
                showAdsEnd(0);
            }
            break;
        }
    }
}
