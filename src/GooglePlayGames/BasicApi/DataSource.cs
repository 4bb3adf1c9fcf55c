namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Enumerates the sources where achievement/leaderboard data can come from.
    /// Via a file on disk via a read from the local disk cache, or from network.
    /// </summary>
    public enum DataSource
    {
        /// <summary>Read cache, but fallback to network if not found.</summary>
        ReadCacheOrNetwork = 0,
        /// <summary>Force a read from the server.</summary>
        ReadNetworkOnly = 1
    }
}
