namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Different ways of loading score list.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// The load scores list as top scores mode.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// The load scores list as player centered mode.
        /// </summary>
        PlayerCentered = 2,
    }
}
