namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The listener interface for receiving non-skippable video ad events.
    /// </summary>
    public interface INonSkippableVideoAdListener
    {
        /// <summary>
        /// Called when non-skippable video loaded successfully.
        /// </summary>
        void onNonSkippableVideoLoaded();

        /// <summary>
        /// Called when non-skippable video failed to load.
        /// </summary>
        void onNonSkippableVideoFailedToLoad();

        /// <summary>
        /// Called when non-skippable video has been shown on the screen.
        /// </summary>
        void onNonSkippableVideoShown();

        /// <summary>
        /// Called when user finished watching video.
        /// </summary>
        void onNonSkippableVideoFinished();

        /// <summary>
        /// Called when non-skippable video has been closed.
        /// </summary>
        /// <param name="finished">true - if user watch video completely; otherwise, false.</param>
        void onNonSkippableVideoClosed(bool finished);
    }
}
