// Stand-in for the rewarded-video and interstitial network (ads SDK): its video is ready and, when shown, reports that it was watched to the end.
using System;
using UnityEngine;

namespace Ads
{
    public static class VideoNetwork
    {
        public static bool videoReady = true;
        public static bool interstitialReady = true;

        public static void Request()
        {
            Debug.Log("VideoNetwork: ads requested");
        }

        // Answers at once: true when a video was ready and watched to the end.
        public static void Show(Action<bool> finished)
        {
            Debug.Log(videoReady ? "VideoNetwork: video watched to the end" : "VideoNetwork: no video to show");
            finished(videoReady);
        }

        public static void ShowInterstitial()
        {
            Debug.Log("VideoNetwork: interstitial shown");
        }
    }
}
