using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// One row of a leaderboard as the server ranks it: a player with rank, score and what the row
    /// shows of them. Not to be confused with View.LeaderboardEntry, the row's view.
    /// </summary>
    public class LeaderboardEntry
    {
        /// <summary>
        /// 1 for the top player.
        /// </summary>
        [JsonAlias("rank")] public readonly int Rank;

        [JsonAlias("user_id")] public readonly int UserId;

        [JsonAlias("name")] public readonly string Name;

        [JsonAlias("level")] public readonly int Level;

        [JsonAlias("score")] public readonly long Score;

        [JsonAlias("equipped_title")] public readonly string EquippedTitle;

        /// <summary>
        /// Null for players without a linked Facebook account.
        /// </summary>
        [JsonAlias("facebook_id")] public readonly string FacebookId;

        /// <summary>
        /// Client side only: how many places the player moved since the board was last viewed,
        /// positive for a climb.
        /// </summary>
        [JsonIgnore]
        public int RankChange { get; set; }

        // Required for parsing from backend JSON
        public LeaderboardEntry() { }
    }
}
