// Stand-in for Unity Ads (the ad service): no ads are shown; a rewarded video ends with the viewer's
// outcome named by ADS_SHOW_RESULT (Finished, Skipped or Failed; Finished when unset).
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
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            string outcome = Environment.GetEnvironmentVariable("ADS_SHOW_RESULT");
            ShowResult result = string.IsNullOrEmpty(outcome) ? ShowResult.Finished : Enum.Parse<ShowResult>(outcome, true);
            Console.WriteLine("video " + placementId + ": " + result);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
