/*
 * Builds a new category set from global categories, handing the previous game's flattened
 * categories to the populator, then runs EnsureFinalJeopardyHasMostDifficultQuestion on the
 * result.
 */
using System.Collections.Generic;
using JeopardyException;
using Model;

namespace Game
{
	public class GlobalCategoryFetcher : IGameCategoryFetcher
	{
		public CategoriesByRound Populate(CategoriesByRound oldCategories = null)
		{
			return FetchGlobalCategories(oldCategories);
		}

		private CategoriesByRound FetchGlobalCategories(CategoriesByRound oldCategories)
		{
			// When there are no previous categories, an empty list is passed instead.
			var gameOldCategories = oldCategories == null ? new List<Category>() : oldCategories.FlattenCategories();
			var categories = new CategoriesByRound();

			Categories.PopulateGlobalCategories(categories, 0, gameOldCategories);
			Categories.EnsureFinalJeopardyHasMostDifficultQuestion(categories);

			return categories;
		}
	}
}
