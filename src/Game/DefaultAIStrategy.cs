/*
 * Gives each AI player of a stage a goal-based behaviour and runs their turns. The first AI player
 * gets a target score derived from the stage and the user's win streak. Every later AI player
 * targets that goal scaled by a settings multiplier. Any goal-AI failure, at assignment or during
 * a move, is reported to Crashlytics with the stage's average stats, and that player falls back to
 * a RandomAI.
 */
using System;
using System.Collections.Generic;
using Model;

namespace Game
{
    public class DefaultAIStrategy : IAIStrategy
    {
        private Stage stage;
        private User user;
        private readonly List<GamePlayer> players;

        public DefaultAIStrategy(Stage stage, User user, List<GamePlayer> players)
        {
            this.stage = stage;
            this.players = players;
            this.user = user;
        }

        public void Assign() {
            // -1 marks that no primary AI has been created yet.
            int goal = -1;
            // The win streak only counts on stages eligible for it; otherwise 0 is used.
            int currentWinStreak = WinStreakStore.EligibleForWinStreak(stage, user) ? user.WinStreak : 0;
            foreach (var player in players) {
                if (!player.AI) continue;

                try {
                    if (goal == -1) {
                        GoalBasedAI ai = GoalBasedAI.CreateAIForStage(stage, currentWinStreak);
                        player.Behaviour = ai;
                        goal = ai.Goal;
                    } else {
                        // The secondary target is the primary goal times the multiplier, truncated
                        // to an int. For example, a goal of 10000 with a multiplier of 0.8 gives
                        // 8000.
                        player.Behaviour = GoalBasedAI.CreateAI(stage.QuestionValues, stage.DoubleQuestionValues, 0, (int)(goal * SettingsStore.GetFloat("ai_secondary_score_limit_multiplier")), 0);
                    }
                }
                catch(JeopardyException.GoalAIException e)
                {
                    // If the primary AI fails, goal stays -1, so the next AI player again tries to
                    // become the primary.
                    string message =  e.Message;
                    message += string.Format(" | AverageRTP: {0} | AverageScore: {1}", stage.Stats.AverageRtp, stage.Stats.AverageScore);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException(e.GetType().Name, message, StackTraceHelper.GetStackTraceString(2));
                    player.Behaviour = new RandomAI();
                }
            }
        }

        public List<AIPlayerMoveResult> TakePlayerTurns(int[] questionValues, Round currentRound) {
            var playerMoveResults = new List<AIPlayerMoveResult>();
            foreach (var player in players) {
                if (!player.AI) continue;

                // The highest score among all other players, both human and AI; scores below zero
                // count as 0.
                int largestOppScore = 0;
                // Get the score of the player with the highest score
                foreach (var player2 in players) {
                    if (player2 != player) {
                        largestOppScore = Math.Max(largestOppScore, player2.Winnings);
                    }
                }

                RoundAIMove move;
                // If we were not able to find questions that fit within our goal, fallback to a more random strategy.
                try {
                    move = player.Behaviour.DoMove(currentRound.RoundType, player.Winnings, questionValues, currentRound.QuestionsRemaining, largestOppScore);
                } catch (JeopardyException.GoalAIException e) {
                    string message =  e.Message;
                    message += string.Format(" | AverageRTP: {0} | AverageScore: {1}", stage.Stats.AverageRtp, stage.Stats.AverageScore);
                    Fabric.Crashlytics.Crashlytics.RecordCustomException(e.GetType().Name, message, StackTraceHelper.GetStackTraceString(2));
                    // The fallback replaces the behaviour for the rest of the game; its own DoMove
                    // call is not wrapped in a try.
                    player.Behaviour = new RandomAI();
                    move = player.Behaviour.DoMove(currentRound.RoundType, player.Winnings, questionValues, currentRound.QuestionsRemaining, largestOppScore);
                }

                // The score change is queued on the player rather than applied directly.
                player.QueueWinnings(move.ScoreChange);
                playerMoveResults.Add(new AIPlayerMoveResult(player, move));
            }

            return playerMoveResults;
        }
    }
}
