/*
 * Prices a journey game from its stage, passing 1 to both cost lookups, and charges that price as
 * soft currency when a game is charged.
 */
using Model;
using Utilities;
using View;
using Stage = Model.Stage;

namespace Game
{
    public class JourneyGameCharger : IGameCharger
    {
        private readonly Stage stage;

        public JourneyGameCharger(Stage stage)
        {
            this.stage = stage;
        }

        public GameCost Cost
        {
            get { return stage.Cost(1); }
        }

        public GameCost NonZeroCost
        {
            get { return stage.NonZeroCost(1); }
        }

        public void Charge(User user)
        {
            // The whole charge is skipped while the first-show-finished eligibility check returns
            // true.
            if (!Utilities.AchievementHelper.EligibleForGameFirstShowFinished())
            {
                user.UseSoftCurrency(Cost.Amount);
            }
        }
    }
}
