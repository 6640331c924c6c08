namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The listener interface for receiving banner ad events.
    /// </summary>
    public interface IBannerAdListener
    {
        /// <summary>
        /// Called when banner loaded successfully.
        /// </summary>
        void onBannerLoaded(bool isPrecache);

        /// <summary>
        /// Called when banner failed to load.
        /// </summary>
        void onBannerFailedToLoad();

        /// <summary>
        /// Called when banner has been shown on the screen.
        /// </summary>
        void onBannerShown();

        /// <summary>
        /// Called when banner has been clicked.
        /// </summary>
        void onBannerClicked();
    }
}
