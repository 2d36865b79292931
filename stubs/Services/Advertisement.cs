// Stand-in for the Unity Ads SDK (legacy API): after Initialize any non-empty placement is ready
// while online; Show prints the placement and reports Finished on the next frame (Failed offline).
using System.Collections;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>
        /// Made by Initialize; it runs the result coroutines and goes with the scene.
        /// </summary>
        static Runner runner;

        class Runner : MonoBehaviour
        {
        }

        public static void Initialize(string gameId)
        {
            Debug.Log("Advertisement Initialize " + gameId);
            runner = new GameObject("Advertisement").AddComponent<Runner>();
        }

        public static bool IsReady(string placementId)
        {
            return runner != null && !string.IsNullOrEmpty(placementId) && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement Show " + placementId);
            runner.StartCoroutine(Finish(options));
        }

        static IEnumerator Finish(ShowOptions options)
        {
            yield return null;
            options.resultCallback(Application.internetReachability != NetworkReachability.NotReachable ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
