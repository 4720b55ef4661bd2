using System.Collections.Generic;
using Model;

namespace Game
{
    /// <summary>
    /// Fills a game with the stage's own themed categories first and global categories for the
    /// rest, at the difficulty the stage's stats call for.
    /// </summary>
    public class VariedCategoryFetcher : IGameCategoryFetcher
    {
        private readonly Stage stage;

        public VariedCategoryFetcher(Stage stage)
        {
            this.stage = stage;
        }

        public CategoriesByRound Populate(CategoriesByRound oldCategories = null)
        {
            // Categories of an earlier set are kept out of the new one.
            var excluded = oldCategories == null ? new List<Category>() : oldCategories.FlattenCategories();
            var categories = new CategoriesByRound();

            int themedCount = Categories.PopulateThemedCategories(stage, categories, excluded);
            Categories.PopulateGlobalCategories(categories, themedCount, excluded, stage.Stats.CuratedContentDifficulty);
            // Runs after population so the final round gets the hardest question.
            Categories.EnsureFinalJeopardyHasMostDifficultQuestion(categories);

            return categories;
        }
    }
}
