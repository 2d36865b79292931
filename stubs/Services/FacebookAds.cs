// Stand-in for the Facebook Audience Network ads: it has no ads to fill, so AdManager goes on to
// the next network.
using System;
using UnityEngine;

public class FacebookAds : MonoBehaviourSingleton<FacebookAds>
{
    public void ShowInterstitial(Action<int> result)
    {
        Debug.Log("FacebookAds ShowInterstitial: no fill");
        result(0);
    }

    public void ShowInterstitial2(Action<int> result)
    {
        Debug.Log("FacebookAds ShowInterstitial2: no fill");
        result(0);
    }

    public void RequestRewardBasedVideo(AdsType adsType, Action<int> ready, Action<int> reward)
    {
        Debug.Log("FacebookAds RequestRewardBasedVideo " + adsType + ": no fill");
        ready(0);
    }
}
