/*
 * Charges the entry cost of an event game, priced from the stage by the user's level and the
 * chosen bet tier.
 */
using Model;

namespace Game
{
    public class EventGameCharger : IGameCharger
    {
        private readonly Stage stage;
        private readonly EventBetTier betTier;
        private readonly int userLevel;

        public EventGameCharger(Stage stage, EventBetTier betTier, int userLevel)
        {
            this.stage = stage;
            this.betTier = betTier;
            this.userLevel = userLevel;
        }

        /// <summary>
        /// Both costs are recomputed from the stage on every read.
        /// </summary>
        public GameCost Cost { get { return stage.Cost(userLevel, betTier); } }
        public GameCost NonZeroCost { get { return stage.NonZeroCost(userLevel, betTier); } }

        public void Charge(User user)
        {
            // Reads Cost twice, once for the amount and once for the item reference it is paid in.
            user.UseCurrency(Cost.Amount, Cost.ItemReference);
        }
    }
}
