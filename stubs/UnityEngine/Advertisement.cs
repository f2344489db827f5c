// Stand-in of the Unity Ads service (UnityEngine.Advertisements), not the service itself: an ad is
// always ready, and showing one prints a line and reports it finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Console.WriteLine("[ads stand-in] an ad was shown");
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
