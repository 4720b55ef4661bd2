/*
 * Feeds game events into the player's current daily and weekly goals. The constructor resets
 * pending progress. Each completed answer records daily-double finds and correct clues. At game
 * end it records completion and a win, then the reward-based goals if rewards were given and the
 * win streak if the stage is eligible, and then the attempt. If the goal update does not stop it,
 * it applies pending progress to every daily and weekly goal and logs the outcome.
 */
using Model;

namespace Game
{
    public class CurrentGoalUpdater : DefaultModelSubscriber
    {
        private readonly Rewards rewards;
        private User user;
        private bool eligibleStageForWinStreak;

        public CurrentGoalUpdater (User user, Rewards rewards = null, bool eligibleStageForWinStreak = false)
        {
            this.user = user;
            this.rewards = rewards;
            this.eligibleStageForWinStreak = eligibleStageForWinStreak;

            CurrentGoalHelper.ResetPendingProgressIfApplicable(user);
        }

        public override void AnswerComplete (Logic model, AnswerQuestionResult result)
        {
            CurrentGoalHelper.RecordDailyDoubleFoundIfApplicable(user, result);
            CurrentGoalHelper.RecordCorrectClueIfApplicable(user, result);
        }

        public override void EndGame (Logic model)
        {
            CurrentGoalHelper.RecordGameCompleteIfApplicable(user);
            CurrentGoalHelper.RecordGameWonIfApplicable(user, model);

            if (rewards != null) {
                // These goals read from the rewards object, so they are skipped when none was
                // supplied.
                CurrentGoalHelper.RecordWinJdIfApplicable(user, rewards);
                CurrentGoalHelper.RecordCollectGemsIfApplicable(user, rewards);
            }

            if (eligibleStageForWinStreak) {
                CurrentGoalHelper.RecordWinStreakIfApplicable(user);
            }

            CurrentGoalHelper.RecordAttemptAtGoalIfApplicable(user);

            // When the goal update returns true, pending progress is not applied here.
            if (CurrentGoalHelper.UpdateCurrentGoalsAndLog(user)) {
                return;
            }

            PlayerGoalStore.DailyGoals.Goals.ForEach((goal) => {
                ApplyPendingProgressAndLog(goal);
            });

            PlayerGoalStore.WeeklyGoals.Goals.ForEach((goal) => {
                ApplyPendingProgressAndLog(goal);
            });
        }


        /// <summary>
        /// Applies a goal's pending progress and logs it, plus a completion entry when that
        /// progress finished the goal. The stage reference and games-played count logged come from
        /// the daily goal set, even for weekly goals.
        /// </summary>
        private void ApplyPendingProgressAndLog(PlayerGoal goal)
        {
            var result = CurrentGoalHelper.ApplyPendingProgressIfApplicable(goal);
            if (result.HasValue && goal != null) {
                JeopardyLogger.GoalProgress(goal.Goal.LoggingReference(), goal.Goal.StartDateString(), result.Value.ProgressApplied, PlayerGoalStore.DailyGoals.StageReference);
                if (result.Value.JustCompletedGoal) {
                    JeopardyLogger.GoalComplete(goal.Goal.LoggingReference(), goal.Goal.StartDateString(), PlayerGoalStore.DailyGoals.GamesPlayed, PlayerGoalStore.DailyGoals.StageReference);
                }
            }
        }
    }
}
