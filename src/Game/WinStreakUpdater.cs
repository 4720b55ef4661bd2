using System.Collections.Generic;
using Model;

namespace Game
{
    /// <summary>
    /// At the end of a game on a stage that counts for win streaks, extends the user's streak on a
    /// win or ends it on a loss. A win that reaches a streak not rewarded yet grants that streak's
    /// rewards, which GrantedRewards then lists.
    /// </summary>
    public class WinStreakUpdater : DefaultModelSubscriber
    {
        private readonly Stage stage;
        private readonly Stage lastUnlockedStage;

        public WinStreakUpdater(Stage stage, Stage lastUnlockedStage)
        {
            this.stage = stage;
            this.lastUnlockedStage = lastUnlockedStage;
            GrantedRewards = new List<Reward>();
        }

        public List<Reward> GrantedRewards { get; private set; }

        public override void EndGame(Logic model)
        {
            if (!WinStreakStore.EligibleForWinStreak(stage, lastUnlockedStage))
            {
                return;
            }

            User user = model.User;
            bool won = model.PlayerWon();
            user.UpdateWinStreak(won);

            if (!won || user.WinStreak <= user.HighestWinStreakRewardGranted)
            {
                return;
            }

            List<Reward> rewards = WinStreakStore.GetRewardForTier(user.WinStreak);
            foreach (Reward reward in rewards)
            {
                reward.Grant();
            }
            user.UpdateHighestWinStreakGranted();
            GrantedRewards = rewards;
        }
    }
}
