using System.Collections.Generic;

namespace Model
{
    /// <summary>
    /// Defines the possible types of leaderboards that exist.
    /// </summary>
    public static class LeaderboardType
    {
        ///////////////
        // TEMPORARY
        ///////////////

        /// <summary>
        /// The name of the temporary leaderboard that exists when a player is playing a stage.
        /// 
        /// Players would be in an instance of this leaderboard whilst they are playing.
        /// </summary>
        public const string STAGE_HIGHEST_SCORE = "stage_highest_score";

        /// <summary>
        /// The name of the temporary leaderboard that exists when a player is playing a stage.
        /// 
        /// The value of this leaderboard is the cumulative points the player has earned.
        /// </summary>
        public const string STAGE_CUMULATIVE_EARNED = "stage_cumulative_earned";

        /// <summary>
        /// The name of the temporary leaderboard that exists for tournament play.
        /// </summary>
        public const string TOURNAMENT_HIGHEST_SCORE = "tournament_highest_score_leaderboard";
        
        //////////////
        // GLOBAL
        //////////////

        /// <summary>
        /// The name of the global leaderboard that exists for rewards being given when the player
        /// earns more points that week.
        /// </summary>
        public const string WEEKLY_CUMULATIVE_EARNED = "weekly_cumulative_earned";

        /// <summary>
        /// The name of the global leaderboard that exists for rewards being given when the player
        /// earns more points that day.
        /// </summary>
        public const string DAILY_CUMULATIVE_EARNED = "daily_cumulative_earned";

        ///////////////
        // OTHER
        ///////////////
        
        public const string ALL_TIME = "all_time";
        /// <summary>
        /// The all-time Facebook type is the all-time type with FACEBOOK_SUFFIX appended.
        /// </summary>
        public const string ALL_TIME_FACEBOOK = "all_time_facebook";
        public const string FACEBOOK_SUFFIX = "_facebook";

        /// <summary>
        /// Provides all the possible type of temporary leaderboards one could play.
        /// </summary>
        public static IEnumerable<string> AllTemporaryTypes()
        {
            // Daily and weekly types appear in both this list and AllGlobalTypes, so the lists
            // overlap and cannot be used as disjoint categories.
            return new List<string>() {
                STAGE_HIGHEST_SCORE, STAGE_CUMULATIVE_EARNED, TOURNAMENT_HIGHEST_SCORE, DAILY_CUMULATIVE_EARNED, WEEKLY_CUMULATIVE_EARNED
            };
        }

        public static IEnumerable<string> AllGlobalTypes()
        {
            return new List<string>() {
                DAILY_CUMULATIVE_EARNED, WEEKLY_CUMULATIVE_EARNED, ALL_TIME, ALL_TIME_FACEBOOK
            };
        }

        public static IEnumerable<string> AllSpecificTypes()
        {
            // STAGE_HIGHEST_SCORE is temporary but not listed as specific.
            return new List<string>() { STAGE_CUMULATIVE_EARNED, TOURNAMENT_HIGHEST_SCORE };
        }
    }
}
