// Stands in for the Fyber ad network SDK: an interstitial is printed as shown; a rewarded video
// completes once the network was started and fails before that.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public static class AdNetwork {
        static bool started = false;

        public static void Start(string appId) {
            started = true;
            Debug.Log("AdNetwork: started with app id " + appId);
        }

        public static void ShowInterstitial() {
            Debug.Log("AdNetwork: interstitial shown");
        }

        public static void ShowRewardedVideo(Action<bool> finished) {
            if (started) {
                Debug.Log("AdNetwork: rewarded video shown and watched to the end");
            }
            else {
                Debug.Log("AdNetwork: rewarded video failed, the network was not started");
            }
            if (finished != null) finished(started);
        }
    }
}
