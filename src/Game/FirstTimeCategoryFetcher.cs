/*
 * Builds a fresh first-time category set and ignores any previous categories passed in.
 */
namespace Game
{
	public class FirstTimeCategoryFetcher : IGameCategoryFetcher
	{
		public CategoriesByRound Populate(CategoriesByRound oldCategories = null)
		{
			var categories = new CategoriesByRound();
			Categories.PopulateFirstTimeCategories(categories);
			return categories;
		}
	}
}
