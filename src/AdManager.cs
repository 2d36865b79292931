/*
 * Picks an ad network for each request and falls back to the next one when the current network has
 * no ad. Init fills two ordered lists of provider methods, one for rewarded videos and one for
 * interstitials. It must run before any show call, because an empty list makes the public methods
 * report 0 at once. Each provider calls its network's singleton, and most show the shared loading
 * popup while waiting. Most success results reach the caller through a coroutine on this object
 * that waits 0.3 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    enum ShowAdsType
    {
        Google,
        Facebook,
        Unity
    }

    private bool showAdsFlag = false;

    /// <summary>
    /// Rewarded provider: a first callback value of 0 means the network had no ad, so the chain
    /// moves on. The second value is 1 only when the reward was earned.
    /// </summary>
    delegate void ShowAdsFunc(AdsType adsType, System.Action<int, int> result);
    delegate void ShowAdsFunc2(System.Action<int> result);

    /// <summary>
    /// Position in these lists is the fallback order, so index 0 is tried first.
    /// </summary>
    List<ShowAdsFunc> showRewardAdsTypePriority = new List<ShowAdsFunc>();
    List<ShowAdsFunc2> showInterstitialAdsTypePriority = new List<ShowAdsFunc2>();

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init()
    {
        // Google first, then Unity, then Facebook; the interstitial list below uses the same
        // order.
        showRewardAdsTypePriority.Add(ShowRewardVideoGoogle);
        showRewardAdsTypePriority.Add(ShowRewardVideoUnity);
        showRewardAdsTypePriority.Add(ShowRewardVideoFacebook);

        showInterstitialAdsTypePriority.Add(ShowInterstitialGoogle);
        showInterstitialAdsTypePriority.Add(ShowInterstitialUnity);
        showInterstitialAdsTypePriority.Add(ShowInterstitialFacebook);

        Debug.Log("AdManager Init " + showRewardAdsTypePriority.Count);
    }

    public void ShowInterstitial(System.Action<int> showResult)
    {
        // Before Init the list is empty, so report 0 instead of indexing into it.
        if (showInterstitialAdsTypePriority.Count == 0)
        {
            if (showResult != null)
            {
                showResult(0);
            }
            return;
        }

        int index = 0;
        var showAdsFunc = showInterstitialAdsTypePriority[index];
        ShowInterstitial(showAdsFunc, index, showResult);
    }

    /// <summary>
    /// Each call wraps one provider, and index travels as a parameter so every step carries its own
    /// place in the list. With three providers and no ad anywhere: index 0 gives 0, then 1, then 2,
    /// then index 3 equals Count, so showResult(0).
    /// </summary>
    void ShowInterstitial(ShowAdsFunc2 showAds, int index, System.Action<int> showResult)
    {
        showAds((adsReady) =>
        {
            if (adsReady == 0)
            {
                index++;
                if (index < showInterstitialAdsTypePriority.Count)
                {
                    var showAdsFunc = showInterstitialAdsTypePriority[index];
                    ShowInterstitial(showAdsFunc, index, showResult);
                }
                else
                {
                    if (showResult != null)
                    {
                        showResult(0);
                    }
                }
            }
            else
            {
                if (showResult != null)
                {
                    // A nonzero value is passed on unchanged; the providers below only ever send 1
                    // here.
                    showResult(adsReady);
                }
            }
        });
    }

    void ShowInterstitialGoogle(System.Action<int> showResult)
    {
        // A network result of 1 becomes a delayed 1 through ShowVideoEnd. Any other value becomes
        // 0, which moves the chain to the next provider.
        MonoBehaviourSingleton<GoogleAdmob>.instance.ShowInterstitial((result) =>
        {
            if (result == 1)
            {
                StartCoroutine(ShowVideoEnd(showResult));
            }
            else
            {
                if (showResult != null)
                {
                    showResult(0);
                }
            }
        });
    }
    
    void ShowInterstitialFacebook(System.Action<int> showResult)
    {
        MonoBehaviourSingleton<FacebookAds>.instance.ShowInterstitial((result) =>
        {
            if (result == 1)
            {
                StartCoroutine(ShowVideoEnd(showResult));
            }
            else
            {
                if (showResult != null)
                {
                    showResult(0);
                }
            }
        });
    }

    /// <summary>
    /// Plays a rewarded ad under the gameEndSkip placement when that placement is ready, and
    /// reports 1 whatever the ad returns, with no 0.3 second delay. When the placement is not ready
    /// it reports 0.
    /// </summary>
    void ShowInterstitialUnity(System.Action<int> showResult)
    {
        if (MonoBehaviourSingleton<UnityAds>.instance.CheckReady(AdsType.gameEndSkip))
        {
            MonoBehaviourSingleton<UnityAds>.instance.ShowRewardedAd(AdsType.gameEndSkip, (result) =>
            {
                if (showResult != null)
                {
                    showResult(1);
                }
            });
        }
        else
        {
            if (showResult != null)
            {
                showResult(0);
            }
        }
    }

    /// <summary>
    /// Works outside the fallback chain. The loading popup stays up until Facebook answers; 1 then
    /// arrives after the delay and anything else gives 0.
    /// </summary>
    public void ShowRewardFacebookTemp(System.Action<int> showResult)
    {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);
        MonoBehaviourSingleton<FacebookAds>.instance.ShowInterstitial2((result) =>
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
            if (result == 1)
            {
                StartCoroutine(ShowVideoEnd(showResult));
            }
            else
            {
                if (showResult != null)
                {
                    showResult(0);
                }
            }
        });
    }

    /// <summary>
    /// adsType is passed unchanged to every provider. showResult gets 1 when a reward was earned.
    /// It gets 0 both when no provider had an ad and when an ad played without a reward, because
    /// RunShowAds forwards the second callback value.
    /// </summary>
    public void ShowRewardVideo(AdsType adsType, System.Action<int> showResult)
    {
        if (showRewardAdsTypePriority.Count == 0)
        {
            if (showResult != null)
            {
                showResult(0);
            }
            return;
        }
        
        int index = 0;
        var showAdsFunc = showRewardAdsTypePriority[index];
        RunShowAds(adsType, showAdsFunc, index, showResult);
    }

    /// <summary>
    /// The first callback value picks between trying the next provider (0) and finishing; when
    /// finishing, only the second value reaches the caller.
    /// </summary>
    void RunShowAds(AdsType adsType, ShowAdsFunc showAds, int index, System.Action<int> showResult)
    {
        showAds(adsType, (adsReady, rewardResult) =>
        {
            if (adsReady == 0)
            {
                index++;
                if(index < showRewardAdsTypePriority.Count)
                {
                    var showAdsFunc = showRewardAdsTypePriority[index];
                    RunShowAds(adsType, showAdsFunc, index, showResult);
                }
                else
                {
                    if (showResult != null)
                    {
                        showResult(0);
                    }
                }
            }
            else
            {
                if (showResult != null)
                {
                    showResult(rewardResult);
                }
            }
        });
    }

    /// <summary>
    /// The first callback hides the loading popup and answers (0, 0) only when no ad was available.
    /// The second callback answers (1, 1) after the delay when rewarded, otherwise (1, 0).
    /// </summary>
    void ShowRewardVideoGoogle(AdsType adsType, System.Action<int, int> result)
    {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

        MonoBehaviourSingleton<GoogleAdmob>.instance.ShowRewardBasedVideo(adsType, (ready) =>
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
            if (ready == 0)
            {
                showAdsFlag = false;
                if (result != null)
                {
                    result(0, 0);
                }
            }
        }, (rewardResult) =>
        {
            if (rewardResult == 1)
            {
                StartCoroutine(ShowVideoEnd(result));
            }
            else
            {
                if (result != null)
                {
                    result(1, 0);
                }
            }

            showAdsFlag = false;
        });
    }

    /// <summary>
    /// Same flow as the Google method, driven by Facebook's RequestRewardBasedVideo.
    /// </summary>
    void ShowRewardVideoFacebook(AdsType adsType, System.Action<int, int> result)
    {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

        MonoBehaviourSingleton<FacebookAds>.instance.RequestRewardBasedVideo(adsType, (ready) =>
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);

            if (ready == 0)
            {
                showAdsFlag = false;

                if (result != null)
                {
                    result(0, 0);
                }
            }
        }, (rewardResult) =>
        {
            if (rewardResult == 1)
            {
                StartCoroutine(ShowVideoEnd(result));
            }
            else
            {
                if (result != null)
                {
                    result(1, 0);
                }
            }

            showAdsFlag = false;
        });
    }

    /// <summary>
    /// Readiness is checked first, so an unready placement answers (0, 0) at once without touching
    /// the loading popup.
    /// </summary>
    public void ShowRewardVideoUnity(AdsType adsType, System.Action<int, int> result)
    {
        Debug.Log("ShowRewardVideoUnity " + MonoBehaviourSingleton<UnityAds>.instance.CheckReady(adsType));

        if (MonoBehaviourSingleton<UnityAds>.instance.CheckReady(adsType))
        {
            MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(true);

            MonoBehaviourSingleton<UnityAds>.instance.ShowRewardedAd(adsType, (rewardResult) =>
            {
                MonoBehaviourSingleton<UIManager>.instance.GetPopup.ShowLoadingUI(false);
                if (rewardResult == 1)
                {
                    StartCoroutine(ShowVideoEnd(result));
                }
                else
                {
                    if (result != null)
                    {
                        result(1, 0);
                    }
                }
            });
        }
        else
        {
            if (result != null)
            {
                result(0, 0);
            }
        }
    }

    /// <summary>
    /// Waits 0.3 seconds of scaled game time, then reports 1 on the single-value path.
    /// </summary>
    IEnumerator ShowVideoEnd(System.Action<int> result)
    {
        yield return new WaitForSeconds(0.3f);

        if (result != null)
        {
            result(1);
        }
    }

    /// <summary>
    /// Rewarded variant: after the same wait it reports (1, 1), meaning an ad was ready and the
    /// reward earned.
    /// </summary>
    IEnumerator ShowVideoEnd(System.Action<int, int> result)
    {
        yield return new WaitForSeconds(0.3f);

        if (result != null)
        {
            result(1, 1);
        }
    }
}
