// Stand-in for Unity Ads (UnityEngine.Advertisements), the ad service. No ad is ever ready; only a
// test's own call to Advertisement.MakeNextAdReady makes one ready, and it then plays to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool ready;

        /// <summary>For tests only: one ad becomes ready and plays to the end.</summary>
        public static void MakeNextAdReady()
        {
            ready = true;
        }

        public static bool IsReady(string placementId) { return ready; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult r = ready ? ShowResult.Finished : ShowResult.Failed;
            ready = false;
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(r);
        }
    }
}
