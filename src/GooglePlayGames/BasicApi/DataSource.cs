namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Specifies the source of data for data fetch operations in Play Games.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Specifies to fetch data only from the cache (which may be stale).
        /// </summary>
        ReadCacheOrNetwork,

        /// <summary>
        /// Specifies to fetch data only from the network.
        /// </summary>
        ReadNetworkOnly
    }
}
