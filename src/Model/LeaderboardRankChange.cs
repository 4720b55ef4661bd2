using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// A model representing the player's change of rank on a leaderboard.
    /// 
    /// A client will receive exactly 4 entries on a leaderboard as defined by the RankChange model by the backend.
    /// Two entries above the player and to entries below the player. 
    /// If the player is at maximum one entry above or below, then there may be less than 4 entries.
    /// If the player is at the top of the leaderboard, the "above" entries will be empty and vice-versa for
    /// the player being at the bottom of the leaderboard.
    /// 
    /// There are never 4 entries received if the player is ranked in the top 2 or bottom 2 entries.
    /// </summary>
    public class LeaderboardRankChange 
    {
        /// <summary>
        /// The leaderboard the player is ranked on.
        /// </summary>
        [JsonAlias("leaderboard")] public readonly Leaderboard Leaderboard;

        /// <summary>
        /// The two entries above the users current rank.
        /// </summary>
        [JsonAlias("surrounding_before") ]public readonly LeaderboardEntry[] SurroundingBefore;        

        /// <summary>
        /// The two entries below the users current rank.
        /// </summary>
        [JsonAlias("surrounding_after")] public readonly LeaderboardEntry[] SurroundingAfter;

        /// <summary>
        /// Both Facebook lists are optional in the JSON, so they stay null when the backend omits
        /// them.
        /// </summary>
        [JsonAlias("surrounding_before_facebook", false)]
        public readonly LeaderboardEntry[] SurroundingBeforeFacebook;

        [JsonAlias("surrounding_after_facebook", false)]
        public readonly LeaderboardEntry[] SurroundingAfterFacebook;

        // Required for parsing from backend JSON
        public LeaderboardRankChange() { }

        /// <summary>
        /// Leaves the Facebook lists null; only the main leaderboard and its two surrounding lists
        /// are set.
        /// </summary>
        public LeaderboardRankChange(Leaderboard lb, LeaderboardEntry[] before, LeaderboardEntry[] after)
        {
            Leaderboard = lb;
            SurroundingBefore = before;
            SurroundingAfter = after;
        }
    }
}
