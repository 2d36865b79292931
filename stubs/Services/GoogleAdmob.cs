// Stand-in for the Google AdMob ad network: it has no ads to fill, so AdManager goes on to the
// next network.
using System;
using UnityEngine;

public class GoogleAdmob : MonoBehaviourSingleton<GoogleAdmob>
{
    public void ShowInterstitial(Action<int> result)
    {
        Debug.Log("GoogleAdmob ShowInterstitial: no fill");
        result(0);
    }

    public void ShowRewardBasedVideo(AdsType adsType, Action<int> ready, Action<int> reward)
    {
        Debug.Log("GoogleAdmob ShowRewardBasedVideo " + adsType + ": no fill");
        ready(0);
    }
}
