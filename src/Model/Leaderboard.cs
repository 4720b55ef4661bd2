using System;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// Which leaderboard a server answer is about: its type ("all_time", "weekly_cumulative_earned",
    /// "daily_cumulative_earned", "stage_cumulative_earned", "tournament_highest_score_leaderboard")
    /// with the stage or tournament bucket it ranks, whether it is still running and when it ends.
    /// </summary>
    public class Leaderboard
    {
        [JsonAlias("leaderboard_type")] public readonly string LeaderboardType;

        /// <summary>
        /// Set for stage boards only.
        /// </summary>
        [JsonAlias("stage_reference")] public readonly string StageReference;

        /// <summary>
        /// The tournament fields are set for tournament and daily boards only.
        /// </summary>
        [JsonAlias("tournament_reference")] public readonly string TournamentReference;

        [JsonAlias("tournament_bucket_reference")] public readonly string TournamentBucketReference;

        [JsonAlias("tournament_bucket_number")] public readonly int? TournamentBucketNumber;

        /// <summary>
        /// A board the JSON does not mark inactive is active, as for <see cref="Key"/>.
        /// </summary>
        [JsonAlias("active")] public readonly bool Active = true;

        [JsonAlias("start_date")] public readonly DateTime? StartDate;

        /// <summary>
        /// Null for a board that never ends (all time).
        /// </summary>
        [JsonAlias("end_date")] public readonly DateTime? EndDate;

        // Required for parsing from backend JSON
        public Leaderboard() { }

        public Leaderboard(string leaderboardType)
        {
            LeaderboardType = leaderboardType;
        }

        /// <summary>
        /// The board's stage, looked up on each access; null for boards without one.
        /// </summary>
        [JsonIgnore]
        public Stage Stage
        {
            get { return StageStore.Get(StageReference); }
        }

        /// <summary>
        /// Names a cached board: its type, the stage or tournament reference it belongs to (null
        /// for global boards) and whether it is the running board. Keys with equal parts are equal,
        /// so a key built anew finds the entry stored under another.
        /// </summary>
        public sealed class Key : IEquatable<Key>
        {
            public Key(string leaderboardType, string otherReference = null, bool active = true)
            {
                LeaderboardType = leaderboardType;
                OtherReference = otherReference;
                Active = active;
            }

            public string LeaderboardType { get; private set; }

            public string OtherReference { get; private set; }

            public bool Active { get; private set; }

            public bool Equals(Key other)
            {
                return !ReferenceEquals(other, null)
                    && LeaderboardType == other.LeaderboardType
                    && OtherReference == other.OtherReference
                    && Active == other.Active;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Key);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    int hash = LeaderboardType == null ? 0 : LeaderboardType.GetHashCode();
                    hash = hash * 31 + (OtherReference == null ? 0 : OtherReference.GetHashCode());
                    return hash * 31 + Active.GetHashCode();
                }
            }

            public override string ToString()
            {
                return LeaderboardType + "/" + (OtherReference ?? "-") + (Active ? "" : " (inactive)");
            }
        }
    }
}
