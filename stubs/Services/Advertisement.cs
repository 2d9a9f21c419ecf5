// Stand-in for the legacy Unity Ads API (UnityEngine.Advertisements): no ads can be had here, so a
// shown ad plays nothing and reports that it was watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        /// Every placement is ready once initialized.
        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        /// Reports the result to the callback right away: Finished, or Failed before Initialize.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("ADS: showing " + (placementId ?? "default") + " ad");
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
            }
        }
    }
}
