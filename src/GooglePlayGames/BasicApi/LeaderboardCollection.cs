namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Represents a collection of a leaderboard.
    /// A leaderboard can contain multiple collections, but a leaderboard
    /// is defined always as a combination of: user + time-span + collection + score.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// The public collection.
        /// </summary>
        Public = 1,

        /// <summary>
        /// The social collection (only for leaderboards with relative scoring).
        /// </summary>
        Social = 2,
    }
}
