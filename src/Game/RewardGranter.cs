/*
 * Connects game events to a shared Rewards instance: each correctly answered clue queues
 * collectibles for the selected question, and the end of the game grants XP, currency and
 * everything queued.
 */
using Model;

namespace Game
{
    public class RewardGranter : DefaultModelSubscriber
    {
        private Rewards rewards;

        public RewardGranter(Rewards rewards)
        {
            this.rewards = rewards;
        }

        public override void AnswerCompleteBeforeResetForNextClue(Logic model, AnswerQuestionResult result)
        {
            if (result.Correct)
            {
                rewards.GivePendingCollectible(model.PowerUpPool, model.SelectedQuestion);
            }
        }

        public override void EndGame(Logic model)
        {
            rewards.GrantRewardsOnGameEnd(model.PlayerRank, model.CurrentPlayer.Winnings, model.PowerUpBonus);
        }
    }
}
