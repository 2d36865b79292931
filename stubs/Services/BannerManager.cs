// Stand-in for the boot splash and lobby video banner: keeps the logo, loading bar and video
// banner states and prints their changes.
using UnityEngine;

public class BannerManager : MonoBehaviourSingleton<BannerManager>
{
    bool logo = true;
    bool loadingBar = true;
    bool videoBanner;

    public void ShowLogo(bool isOn)
    {
        Set(ref logo, isOn, "logo");
    }

    public void ShowLoadingBar(bool isOn)
    {
        Set(ref loadingBar, isOn, "loading bar");
    }

    public void ShowVideoBanner(bool isOn)
    {
        Set(ref videoBanner, isOn, "video banner");
    }

    void Set(ref bool state, bool isOn, string name)
    {
        if (state != isOn)
            Debug.Log("Banner " + name + (isOn ? " shown" : " hidden"));
        state = isOn;
    }
}
