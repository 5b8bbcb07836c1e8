/*
 * Puts logging in front of each static AdNetwork call. Initialize starts the network with the app
 * id, VideoShow passes VideoFinished as the rewarded video's callback, and InterShow shows an
 * interstitial that reports no result.
 */
using UnityEngine;
using FyberPlugin;

/// <summary>
/// Ads through the ad network: a rewarded video, whose outcome raises onVideoSuccess or
/// onVideoFailed, and an interstitial.
/// </summary>
public static class eAds {
    private static bool debug = true;
    private static string appId = "YOUR_FYBER_APP_ID";

    /*****************************************************/
    public delegate void AdEventHandler();

    public static event AdEventHandler onVideoSuccess;
    public static event AdEventHandler onVideoFailed;
    /*****************************************************/

    public static void Initialize() {
        if (debug) Debug.Log("EADS: Initialize " + appId);
        AdNetwork.Start(appId);
    }

    public static void VideoShow() {
        if (debug) Debug.Log("EADS: VideoShow");
        AdNetwork.ShowRewardedVideo(VideoFinished);
    }

    public static void InterShow() {
        if (debug) Debug.Log("EADS: InterShow");
        AdNetwork.ShowInterstitial();
    }

    static void VideoFinished(bool completed) {
        if (completed) {
            if (debug) Debug.Log("EADS: VideoSuccess");
            // With no subscriber, the outcome is only logged.
            if (onVideoSuccess != null) onVideoSuccess();
        }
        else {
            if (debug) Debug.Log("EADS: VideoFailed");
            if (onVideoFailed != null) onVideoFailed();
        }
    }
}
