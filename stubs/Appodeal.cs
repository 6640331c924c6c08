// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api): no ad network is reached. show and hide
// print what the network would put on screen, and show answers that the ad is shown; a rewarded
// video reports shown, finished and closed to the registered listener on the next frame, as the SDK
// does after the call has returned.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes)
        {
        }

        public static void disableLocationPermissionCheck()
        {
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedVideoListener = listener;

        public static bool show(int adTypes)
        {
            switch (adTypes)
            {
                case INTERSTITIAL:
                    Debug.Log("ad: interstitial shown");
                    break;
                case BANNER_BOTTOM:
                    Debug.Log("ad: banner shown at the bottom");
                    break;
                case REWARDED_VIDEO:
                    Debug.Log("ad: rewarded video shown");
                    new GameObject("RewardedVideo").AddComponent<RewardedVideo>();
                    break;
            }
            return true;
        }

        public static void hide(int adTypes) => Debug.Log("ad: banner hidden");

        class RewardedVideo : MonoBehaviour
        {
            void Start()
            {
                rewardedVideoListener.onRewardedVideoShown();
                rewardedVideoListener.onRewardedVideoFinished(1, "reward");
                rewardedVideoListener.onRewardedVideoClosed(true);
                Destroy(gameObject);
            }
        }
    }
}
