namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Status returned from initialization.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// The inialization completed successfully.
        /// </summary>
        Success,

        /// <summary>
        /// Initialization could not complete due to the required Google Play services APK
        /// needing to be updated on the device.
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// There was an internal error that prevented initialization from completing.
        /// </summary>
        InternalError,
    }
}
