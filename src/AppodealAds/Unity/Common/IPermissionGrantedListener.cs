namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The listener interface for receiving permissions events.
    /// </summary>
    public interface IPermissionGrantedListener
    {
        /// <summary>
        /// Called when permission request complete.
        /// </summary>
        void writeExternalStorageResponse(int result);

        /// <summary>
        /// Called when permission request complete.
        /// </summary>
        void accessCoarseLocationResponse(int result);
    }
}
