/*
 * Tracks a player's progress on one goal slot, saved through PlayerGoalStore. Progress first
 * collects in an in-memory pending counter through RecordPendingProgress. It moves into Progress
 * only when ApplyPendingProgress runs, which caps it at ProgressRequirement and writes the row.
 * SetNewGoal swaps the goal and resets all per-goal state, and the goal definition is fetched from
 * GoalStore by Reference on every access.
 */
using System;
using RaltaRa.LitJson;

namespace Model
{
    [SQLiteTableName("player_goals")]
    public class PlayerGoal : RemoteData
    {
        [SQLiteColumnName("number")]
        [JsonAlias("number", false)]
        public int Number { get; private set; }

        [JsonAlias("reference", false)]
        [SQLiteColumnName("reference")]
        public string Reference { get; private set; }

        [JsonAlias("progress", false)]
        [SQLiteColumnName("progress")]
        public int Progress { get; private set; }

        [JsonAlias("progress_last_seen", false)]
        [SQLiteColumnName("progress_last_seen")]
        public int ProgressLastSeen { get; private set; }

        [JsonAlias("claimed", false)]
        [SQLiteColumnName("claimed")]
        public bool RewardClaimed { get; private set; }

        [JsonAlias("progress_requirement", false)]
        [SQLiteColumnName("progress_requirement")]
        public int ProgressRequirement { get; private set; }

        /// <summary>
        /// Kept only in memory and left out of JSON; ApplyPendingProgress and ResetPendingProgress
        /// both set it back to zero.
        /// </summary>
        [JsonIgnore]
        private int pendingProgress = 0;

        public PlayerGoal() : base() { }
        public PlayerGoal(int number) : this()
        {
            Number = number;
            Reference = string.Empty;
        }

        [JsonIgnore]
        public bool ProgressCompleted
        {
            get { return Progress >= ProgressRequirement; }
        }

        [JsonIgnore]
        public Goal Goal
        {
            get { return GoalStore.Get(Reference); }
        }

        public void RecordPendingProgress(string goalType, int progressDiff, bool recordMax = false)
        {
            // Progress reported for other goal types is ignored, so callers can pass every event
            // to every goal.
            if (goalType != Goal.Type)
            {
                return;
            }

            if (recordMax)
            {
                // In max mode progressDiff is a total, not a delta: with Progress 3 and
                // progressDiff 7, pending becomes at least 4, and repeated calls keep the largest
                // gap instead of adding them up.
                pendingProgress = Math.Max(pendingProgress, progressDiff - Progress);
            }
            else
            {
                pendingProgress += progressDiff;
            }
        }

        public void SetNewGoal(string reference)
        {
            Reference = reference;
            Progress = 0;
            ProgressLastSeen = 0;
            RewardClaimed = false;
            // An empty reference clears the slot with a requirement of 0, which makes
            // ProgressCompleted true.
            ProgressRequirement =
                string.IsNullOrEmpty(reference) ? 0 : PlayerGoalStore.GetProgressRequirement(Goal);

            PlayerGoalStore.Write(this);
        }

        public void SetProgressRequirement(int progressRequirement)
        {
            ProgressRequirement = progressRequirement;
        }

        public int ApplyPendingProgress()
        {
            int oldProgress = Progress;
            // Example: Progress 8, requirement 10 and pending 5 give Progress 10, and the method
            // returns 2.
            Progress = Math.Min(ProgressRequirement, Progress + pendingProgress);
            pendingProgress = 0;
            PlayerGoalStore.Write(this);

            // The daily-completion hook fires only on the call that raises progress to the
            // requirement; after that the cap stops Progress from rising, so the hook cannot fire
            // again.
            if (Goal.Interval == GoalInterval.Daily && ProgressCompleted && oldProgress < Progress)
            {
                CurrentGoalHelper.RecordDailyGoalCompleteIfApplicable();
            }

            return Progress - oldProgress;
        }

        public void ResetPendingProgress()
        {
            pendingProgress = 0;
        }

        public void RecordProgressSeenByUser()
        {
            ProgressLastSeen = Progress;
            PlayerGoalStore.Write(this);
        }

        public void RecordRewardClaimed()
        {
            RewardClaimed = true;
            PlayerGoalStore.Write(this);
        }
    }
}
