/*
 * Prices and performs reshuffles of the current round's categories, paid for in hard currency. The
 * stored cost starts at the parameters' base cost and doubles after each paid shuffle. It reads as
 * zero until the first-time achievement is completed, or while a one-off free shuffle is pending.
 * ShuffleAndIncreaseCost charges the user, refetches categories through the logic's fetcher,
 * installs the current round's share and records achievement progress.
 */
using Model;
using Utilities;

namespace Game
{
    public class CategoryShuffleLogic
    {
        private const int SHUFFLE_COST_MULTIPLIER = 2;

        private readonly User user;
        private readonly Logic logic;
        private readonly string ftueAchievementType;
        private readonly string achievementAction;
        private bool nextFree = false;
        private int cost;
        private int totalShuffles = 0;

        public CategoryShuffleLogic(User user, Logic logic, IShuffleParameters parameters)
        {
            this.user = user;
            this.logic = logic;
            Cost = parameters.BaseCost;
            ftueAchievementType = parameters.FtueAchievementType;
            achievementAction = parameters.AchievementAction;
        }

        /// <summary>
        /// A free shuffle can be granted only before any shuffle has happened.
        /// </summary>
        public bool CanMakeNextFree { get { return totalShuffles == 0; } }

        public int Cost {
            get {
                // Until the first-time achievement is recorded, every shuffle is priced at zero;
                // UpdateAchievements records it after the first shuffle.
                if (!PlayerAchievementStore.HasCompleted(ftueAchievementType))
                {
                    return 0;
                }

                if (nextFree) {
                    return 0;
                }

                return cost;
            }
            private set { cost = value; }
        }

        public void MakeNextFree()
        {
            if (CanMakeNextFree) {
                nextFree = true;
            }
        }

        public bool ShuffleAndIncreaseCost()
        {
            // The price is read before charging because Cost can change once achievements are
            // updated.
            int shuffleCost = Cost;
            bool shuffleAfforded = user.UseHardCurrency (shuffleCost);

            if (shuffleAfforded) {
                // Only paid shuffles double the stored cost, so free ones leave it untouched. For
                // example, with a base cost of 10 the paid shuffles cost 10, 20, 40 and so on.
                if (Cost > 0) {
                    Cost *= SHUFFLE_COST_MULTIPLIER;
                }
                ShuffleCategories();
                UpdateAchievements();
                totalShuffles += 1;
                // Clearing nextFree after the shuffle makes the free grant single-use; the shuffle
                // count increase blocks further grants.
                nextFree = false;
            }

            return shuffleAfforded;
        }

        private void ShuffleCategories()
        {
            // The current categories go in as the old set; only the current round's list is taken
            // from the fresh result.
            CategoriesByRound freshCategories = logic.CategoryFetcher.Populate (logic.Categories);
            var categoriesForCurrentRound = freshCategories.GetCategories(logic.CurrentRoundType);
            logic.SetCategoriesForCurrentRound(categoriesForCurrentRound);
        }

        private void UpdateAchievements()
        {
            PlayerAchievementStore.Add(ftueAchievementType, true);
            AchievementHelper.AddProgress(achievementAction, 1);
        }
    }
}
