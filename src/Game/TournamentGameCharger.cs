using Model;

namespace Game
{
    /// <summary>
    /// Entry cost of a tournament game: free for the tournament's first free entries, then the
    /// cost of the player's last unlocked stage (as recorded when joining) times the tournament's
    /// cost multiplier.
    /// </summary>
    public class TournamentGameCharger : IGameCharger
    {
        private readonly Tournament tournament;
        private readonly PlayerTournamentParticipation participation;

        public TournamentGameCharger(Tournament tournament, PlayerTournamentParticipation participation)
        {
            this.tournament = tournament;
            this.participation = participation;
        }

        public GameCost Cost
        {
            get
            {
                GameCost paid = NonZeroCost;
                return HasFreeEntryLeft ? new GameCost(0, paid.ItemReference) : paid;
            }
        }

        /// <summary>
        /// The paid price, also while free entries are left.
        /// </summary>
        public GameCost NonZeroCost
        {
            get
            {
                GameCost stageCost = PricingStage.NonZeroCost();
                return new GameCost((int)(stageCost.Amount * tournament.CostMultiplier), stageCost.ItemReference);
            }
        }

        public void Charge(User user)
        {
            GameCost cost = Cost;
            if (cost.Amount > 0)
            {
                user.UseCurrency(cost.Amount, cost.ItemReference);
            }
        }

        private bool HasFreeEntryLeft
        {
            get { return participation != null && participation.NumMatchesPlayed < tournament.NumFreeEntries; }
        }

        /// <summary>
        /// The stage recorded on the participation; the tournament's own stage when that one is not
        /// known.
        /// </summary>
        private Stage PricingStage
        {
            get
            {
                Stage stage = participation == null ? null : StageStore.Get(participation.LastUnlockedStageReference);
                return stage ?? StageStore.Get(tournament.Reference) ?? StageStore.FirstNonSpecialStage();
            }
        }
    }
}
