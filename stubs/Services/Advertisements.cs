// Stand-in for the ad service (banner, interstitial and rewarded video). A plain replacement
// that shows no ads: it keeps whether the banner is up, and a video "plays" at once and reports
// Finished, or Failed when the service was not initialized or is not supported here.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        /// <summary>Stand-in only: a test sets it false to see the failure path.</summary>
        public static bool isSupported { get; set; } = true;

        public static void Initialize(string gameId) { isInitialized = isSupported; }

        public static bool IsReady(string placementId) { return isInitialized && isSupported; }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
        }

        public static class Banner
        {
            public static bool isShowing { get; private set; }
            public static void Show(string placementId) { isShowing = IsReady(placementId); }
            public static void Hide(bool destroy = false) { isShowing = false; }
        }
    }
}
