// Stand-in for the ad network: a rewarded ad is always ready and watched to the end; interstitials are logged.
using System;
using UnityEngine;

namespace Services
{
    /// <summary>Rewarded ads report watched to the end at once; interstitials only log.</summary>
    public static class Ads
    {
        public static bool RewardedReady { get { return true; } }

        public static void ShowRewarded(Action<bool> onFinished)
        {
            Debug.Log("[ads] rewarded shown");
            if (onFinished != null) onFinished(true);
        }

        public static void ShowInterstitial(string position) { Debug.Log("[ads] interstitial " + position); }
    }
}
