using System;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// Model of a leaderboard reward a player may receive after a leaderboard
    /// is finalized.
    /// 
    /// The <c>LeaderboardReward</c> is used to record when a reward has been given
    /// so we don't duplicate it (useful for example when the client did not receive
    /// the in-app mail we sent out to the player when the leaderboard was finalized).
    /// 
    /// The lookup of what the reward is is done via the
    /// <see cref="StageLeaderboardReward"/> model.
    /// </summary>
    public class LeaderboardReward
    {
        /// <summary>
        /// The primary ID of the <see cref="Leaderboard"/> that was rewarded.
        /// </summary>
        [JsonAlias("leaderboard_id")] public readonly int LeaderboardId;

        /// <summary>
        /// The type of leaderboard rewarded, for convenience.
        /// </summary>
        [JsonAlias("leaderboard_type")] public readonly string LeaderboardType;

        /// <summary>
        /// Stage reference for lookup. This may be null or empty if the
        /// reward is global (e.g. daily/weekly).
        /// </summary>
        [JsonAlias("stage_reference")] public readonly string StageReference;

        /// <summary>
        /// The reward tier reference for lookup.
        /// </summary>
        [JsonAlias("reward_tier_reference")] public readonly string RewardTierReference;

        /// <summary>
        /// The rank the player finished on the leaderboard.
        /// </summary>
        [JsonAlias("final_rank")] public readonly int FinalRank;

        /// <summary>
        /// The start date of the leaderboard.
        /// </summary>
        [JsonAlias("start_date")] public readonly DateTime? StartDate;
        
        /// <summary>
        /// The end date of the leaderboard.
        /// </summary>
        [JsonAlias("end_date")] public readonly DateTime? EndDate;

        /// <summary>
        /// Parameterless constructor lets the JSON mapper fill the readonly fields.
        /// </summary>
        public LeaderboardReward() {}

        public LeaderboardReward(int leaderboardId, string leaderboardType, string stageReference, int finalRank)
        {
            LeaderboardId = leaderboardId;
            LeaderboardType = leaderboardType;
            StageReference = stageReference;
            FinalRank = finalRank;

            // For tests only; we don't create these models on the
            // client, only receive them from the backend.
            StartDate = SystemTime.Now;
            // Both dates take the same instant, so a test-built reward spans zero time.
            // RewardTierReference is never set here and stays null.
            EndDate = SystemTime.Now;
        }
    }
}
