/*
 * Static wrapper around the Heyzap SDK that starts it, shows and hides a bottom banner, and gates
 * interstitials, rewarded-video prompts and the KetchappPromo square behind call counters. Each
 * gated method counts calls in a static field and acts only once the count reaches its Constants
 * interval, then resets the count to zero. Rewarded video reports its outcome through the static
 * OnRewardedAdSuccess and OnRewardedAdFailed actions, which callers assign before
 * ShowRewardedVideo and can clear with RemoveCallbacks.
 */
using System;
using UnityEngine;
using Heyzap;

public class AdManager
{
    /// <summary>
    /// These are static and shared by every caller, so handlers that are not cleared stay attached
    /// and fire on later rewarded shows.
    /// </summary>
    public static Action OnRewardedAdSuccess;
    public static Action OnRewardedAdFailed;

    public static int InterstitialTimes = 0;
    public static int RewardAdTimes     = 0;

    public static int KetchappSquareTimes = 0;

	public static void InitializeHeyZap ()
    {
		HeyzapAds.Start ("HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
    }
    
    public static void RemoveCallbacks()
    {
        OnRewardedAdSuccess = null;
        OnRewardedAdFailed = null;
    }

    public static void HideAllAds()
    {
        HZBannerAd.Destroy();
    }

    public static void ShowBannerAd()
    {
        HZBannerShowOptions showOptions = new HZBannerShowOptions();
        showOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;
        HZBannerAd.ShowWithOptions(showOptions);
    }

    public static void TestHeyzap()
    {
        HeyzapAds.ShowMediationTestSuite();
    }

    public static void ShowInterstitial()
    {
        // With InterstitialInterval at 3, the first three calls only raise the counter to 3 and
        // the fourth call shows the ad, giving one interstitial per four calls.
        if(InterstitialTimes >= Constants.InterstitialInterval)
        {
            Debug.Log("Should show interstitial...");
            HZInterstitialAd.Show();

            InterstitialTimes = 0;
        }
        else
        {
            InterstitialTimes++;
        }
    }

    public static void FetchVideo()
    {
        HZVideoAd.Fetch();
    }

    public static void FetchRewardedVideo()
    {
        HZIncentivizedAd.Fetch();
    }

    public static void ShowVideo()
    {
        if (HZVideoAd.IsAvailable())
        {
            HZVideoAd.Show();
        }
    }

    public static void ShowRewardedVideo()
    {
	    Debug.Log ("zys2----------------21232132131231231");
        if (HZIncentivizedAd.IsAvailable())
        {
            // The listener is registered just before Show. A finished view fires success and
            // resets both counters, an unfinished view fires failure, and any other state is
            // ignored.
            HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag)
            {
                if (adState.Equals("incentivized_result_complete"))
                {
                    if (OnRewardedAdSuccess != null)
                        OnRewardedAdSuccess();

                    InterstitialTimes = 0;
                    RewardAdTimes     = 0;
                }
                if (adState.Equals("incentivized_result_incomplete"))
                {
                    if (OnRewardedAdFailed != null)
                        OnRewardedAdFailed();
                }
            };

            HZIncentivizedAd.SetDisplayListener(listener);
            HZIncentivizedAd.Show();
        }
        else
        {
            // When no ad is loaded, failure is reported at once so the caller still gets an
            // outcome.
            if (OnRewardedAdFailed != null)
                OnRewardedAdFailed();
        }
    }

    public static bool ShouldShowRewardedVideoOption()
    {
        // The counter is checked before it is raised, so with RewardAdInterval at 2 this returns
        // true on every third call.
        if(RewardAdTimes >= Constants.RewardAdInterval)
        {
            RewardAdTimes = 0;
            return true;
        }
        else
        {
            RewardAdTimes++;
        }

        return false;
    }

    public static void ShowKetchappSquare()
    {
        if(Application.platform == RuntimePlatform.Android)
            return;

        if(Screen.currentResolution.width <= 641)
            return;

        if(KetchappSquareTimes >= Constants.KetchappSquareInterval)
        {
            Debug.Log("Should show ketchapp square...");
            
            float kk_width = 120;

            if(Screen.currentResolution.width > 1000)
                kk_width = 250;

            // Both resolution values are ints, so the halving and quartering are integer
            // divisions. At 1280x720, kk_width is 250, pos_x is 640 - 250 = 390, and pos_y is 360
            // / 4 = 90.
            float pos_x = Screen.currentResolution.width / 2 - kk_width;
            float pos_y = Screen.currentResolution.height / 2 / 4;
            KetchappPromo.ShowKetchappSquare(pos_x, pos_y);

            KetchappSquareTimes = 0;
        }
        else
        {
            KetchappSquareTimes++;
        }
    }

}
