// Stand-in for the Unity Ads SDK (legacy API): the options of Advertisement.Show.
namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }
}
