// Stand-in for the Heyzap ads SDK (namespace Heyzap), which is not rebuilt: fetching makes an ad
// available, showing one uses it up and the host reports it, and a rewarded video reports complete
// through its display listener. A test may make the next rewarded video fail.
namespace Heyzap
{
    using UnityEngine;

    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        internal static bool Started;

        public static void Start(string publisherId, int options) { Started = true; }

        public static void ShowMediationTestSuite() { Player.Report("ad: mediation test suite"); }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            if (HeyzapAds.Started) Player.Report("ad shown: banner at " + options.Position);
        }

        public static void Destroy() { Player.Report("ad: banner removed"); }
    }

    public static class HZInterstitialAd
    {
        public static void Show()
        {
            if (HeyzapAds.Started) Player.Report("ad shown: interstitial");
        }
    }

    public static class HZVideoAd
    {
        static bool s_available;

        public static void Fetch() { s_available = HeyzapAds.Started; }
        public static bool IsAvailable() { return s_available; }

        public static void Show()
        {
            s_available = false;
            Player.Report("ad shown: video");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static bool s_available;
        static AdDisplayListener s_listener;

        /// <summary>Set by a test: the next rewarded video is left unfinished.</summary>
        public static bool FailNext;

        public static void Fetch() { s_available = HeyzapAds.Started; }
        public static bool IsAvailable() { return s_available; }
        public static void SetDisplayListener(AdDisplayListener listener) { s_listener = listener; }

        public static void Show()
        {
            s_available = false;
            Player.Report("ad shown: rewarded video");
            string result = FailNext ? "incentivized_result_incomplete" : "incentivized_result_complete";
            FailNext = false;
            if (s_listener != null) s_listener(result, "default");
        }
    }
}
