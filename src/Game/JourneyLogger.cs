/*
 * Forwards game events to the static JeopardyLogger, tagging each one with the played stage's
 * reference and, for clue-level events, a fixed clue type. The constructor takes snapshots of the
 * stage's correct-clue count and mastery tier, the user's win streak and the highest complete
 * collectible tier, so EndGame can report what changed during the game. A win_streak context
 * override holding the starting streak is set on construction. EndGame clears the overrides before
 * logging its end-of-game events and sets the override again when it finishes.
 */
using System;
using Model;
using Utilities;
using View;
using Category = Model.Category;
using Stage = Model.Stage;

namespace Game
{
    public class JourneyLogger : BaseLoggerSubscriber, ILogger
    {
        readonly Stage stage;
        readonly Rewards rewards;
        readonly int oldHighestCollectibleTier;
        /// <summary>
        /// Win streak as it stood when the logger was built; the win_streak override always carries
        /// this value, never the streak after the game.
        /// </summary>
        int previousWinStreak;
        int initialStageMasteryTier;
        int initialCorrectClues;
        Parameters.LaunchLocations launchLocation;

        public JourneyLogger(User user, Stage stage, Rewards rewards, Parameters.LaunchLocations launchLocation)
        {
            this.stage = stage;
            // Taken before the game updates the stage stats, so EndGame can compute how many clues
            // and tiers were gained.
            initialCorrectClues = StageStats.CorrectlyAnsweredClues;
            initialStageMasteryTier = StageStats.MasteryTierCompleted;
            previousWinStreak = user.WinStreak;
            oldHighestCollectibleTier = PlayerCollectibleStore.HighestCompleteTier;
            SetContextDataOverrides();
            this.rewards = rewards;
            this.launchLocation = launchLocation;
        }

        string ClueType
        {
            // Every clue-level event gets this as its clue type, and it is the literal text null,
            // not a null reference.
            get { return "null"; }
        }

        StageStats StageStats
        {
            get { return stage.Stats; }
        }

        public override void ChargeForGame(GameCost cost)
        {
            JeopardyLogger.JourneyGameCostCharged(cost, LoggingStageReference(), launchLocation);
        }

        public override void UsePowerUp(Logic model, PowerUpType usedPowerUp)
        {
            JeopardyLogger.UsePowerUp(model, usedPowerUp, LoggingStageReference(), ClueType);
        }

        public override void ChooseClue(Logic model, Category selectedCategory)
        {
            JeopardyLogger.EndClueChoose(model, LoggingStageReference(), ClueType);
        }

        public override void AnswerComplete(Logic model, AnswerQuestionResult result)
        {
            JeopardyLogger.AnswerComplete(model, result, LoggingStageReference(), ClueType);
        }

        public override void AnswerTimeout(Logic model, AnswerQuestionResult result)
        {
            JeopardyLogger.AnswerTimeout(model, result, LoggingStageReference(), ClueType);
        }

        public override void AnswerPass(Logic model, AnswerQuestionResult result)
        {
            JeopardyLogger.Pass(model, result, LoggingStageReference(), ClueType);
        }

        public override void EndClueWager(Logic model)
        {
            JeopardyLogger.EndClueWager(model, LoggingStageReference(), ClueType);
        }

        public override void EndGame(Logic model)
        {
            JeopardyLogger.CollectibleTierImprovement(oldHighestCollectibleTier);
            // The overrides are cleared so the end-of-game events below are logged without
            // win_streak; the last line of the method restores it.
            JeopardyLogger.ResetContextDataOverrides();
            JeopardyLogger.EndGame(model, StageStats, LoggingStageReference());
            JeopardyLogger.EndGameRewards(model, rewards.XPForGame, LoggingStageReference(), rewards);
            JeopardyLogger.EndGameBonusReceive(model.PowerUpBonus, LoggingStageReference(), rewards);
            JeopardyLogger.CollectiblesGranted(model, rewards, LoggingStageReference());
            // Example: 10 correct clues at construction and 14 now gives a delta of 4; with no new
            // correct answers, no mastery event is logged.
            var correctClueDelta = StageStats.CorrectlyAnsweredClues - initialCorrectClues;
            if (correctClueDelta > 0)
            {
                var currentTier = StageStats.MasteryTierCompleted;
                // The tier is clamped to the last index, so a tier at or past the array length
                // reads the final threshold; with 3 values and tier 5 the index is 2.
                var currentThreshhold = stage.MasteryTierValues[Math.Min(currentTier, stage.MasteryTierValues.Length - 1)];
                JeopardyLogger.StageMasteryProgress(stage.Reference, currentTier, currentThreshhold, correctClueDelta);
                // Completion is logged only when the tier rose during this game, not when it was
                // already reached.
                if (currentTier > initialStageMasteryTier)
                {
                    JeopardyLogger.StageMasteryComplete(stage.Reference, currentTier, currentThreshhold);
                }
            }
            SetContextDataOverrides();
        }

        public override void StartGame(Logic model)
        {
            // The weekly cumulative leaderboard helper is the default; the daily helper replaces
            // it only when daily leaderboards are enabled.
            var helper = new LeaderboardStoreHelper("weekly_cumulative_earned");
            if (Feature.Enabled("daily_leaderboards"))
                helper = Utilities.LeaderboardHelper.GetDailyLeaderboardStoreHelper();
            JeopardyLogger.StartGame(model, StageStats, LoggingStageReference(), helper, launchLocation);
        }

        protected override string LoggingStageReference()
        {
            return stage.Reference;
        }

        private void SetContextDataOverrides()
        {
            JeopardyLogger.SetContextDataOverrides(new System.Collections.Generic.Dictionary<string, object>{{"win_streak", previousWinStreak}});
        }
    }
}
