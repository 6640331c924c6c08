// Stand-in for the ad SDK's (Appodeal) rewarded video listener, beside the listener interfaces
// in src/AppodealAds/Unity/Common; Menu and CameraController implement it.
namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The listener interface for receiving rewarded video ad events.
    /// </summary>
    public interface IRewardedVideoAdListener
    {
        /// <summary>
        /// Called when rewarded video loaded successfully.
        /// </summary>
        void onRewardedVideoLoaded();

        /// <summary>
        /// Called when rewarded video failed to load.
        /// </summary>
        void onRewardedVideoFailedToLoad();

        /// <summary>
        /// Called when rewarded video has been shown on the screen.
        /// </summary>
        void onRewardedVideoShown();

        /// <summary>
        /// Called when user finished watching video and is owed the reward.
        /// </summary>
        void onRewardedVideoFinished(int amount, string name);

        /// <summary>
        /// Called when rewarded video has been closed.
        /// </summary>
        /// <param name="finished">true - if user watch video completely; otherwise, false.</param>
        void onRewardedVideoClosed(bool finished);
    }
}
