/*
 * Supplies categories for a challenge game. The first Populate rebuilds the challenger's board
 * from the stored references; every later call, such as a shuffle, fetches global categories
 * instead and passes the current ones along as the old set. Challenge content is one flat array
 * ordered Jeopardy, DoubleJeopardy, then final, the order ChallengeDataRecorder.CaptureCategories
 * writes. Categories the store cannot return are replaced with arbitrary store categories so that
 * no round keeps a null slot.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Utilities;

namespace Game
{
    public class ChallengeModeCategoryFetcher : IGameCategoryFetcher
    {
        private ChallengeDatum challenge;
        private bool challengeCategoriesNeedToBeFetched;

        public ChallengeModeCategoryFetcher (ChallengeDatum challenge)
        {
            this.challenge = challenge;
            challengeCategoriesNeedToBeFetched = true;
        }

        /// <summary>
        /// The flag flips on the first call, so the challenge board is served exactly once per
        /// fetcher.
        /// </summary>
        public CategoriesByRound Populate(CategoriesByRound oldCategories = null)
        {
            if (!challengeCategoriesNeedToBeFetched) {
                return FetchGlobalCategories(oldCategories);
            }

            challengeCategoriesNeedToBeFetched = false;
            return FetchChallengeDatumCategories();
        }

        private CategoriesByRound FetchChallengeDatumCategories()
        {
            // Each pair joins a category reference with the question references recorded for it.
            List<Pair<string, string[]>> challengeCategoryRefPairs = new List<Pair<string, string[]>> ();

            for (int i = 0; i < challenge.Content.Length; i++) {
                var content = challenge.Content [i];

                challengeCategoryRefPairs.Add(Pair.Create(content.CategoryReference, content.QuestionReferences));
            }

            List<Category> fetchedCategories = CategoryAndQuestionStore.FetchSpecificCategoriesAndQuestions (challengeCategoryRefPairs);

            CategoriesByRound organizedCategoryModels = new CategoriesByRound ();

            // Each round first takes its slice of the fetched categories, then has its missing
            // entries filled.
            for (int i = 0; i < Logic.GameRounds.Length; i++) {
                var roundType = Logic.GameRounds [i];

                FindAndAddCategories(fetchedCategories, organizedCategoryModels, roundType);
                FillInGaps(roundType, organizedCategoryModels);
            }

            return organizedCategoryModels;
        }

        private CategoriesByRound FetchGlobalCategories(CategoriesByRound oldCategories)
        {
            var oldCategoryList = oldCategories == null ? new List<Category>() : oldCategories.FlattenCategories();

            var newCategoryList = new CategoriesByRound();
            Categories.PopulateGlobalCategories(newCategoryList, 0, oldCategoryList, ContentDifficultyFilter.None);
            Categories.EnsureFinalJeopardyHasMostDifficultQuestion(newCategoryList);
            return newCategoryList;
        }

        private void FindAndAddCategories(List<Category> categories, CategoriesByRound organizedCategories, Logic.RoundType round)
        {
            // This sets the start offset of the round's slice in challenge.Content. With, say, 6
            // categories per normal round and 2 normal rounds, Jeopardy reads 0–5, DoubleJeopardy
            // 6–11 and the final round starts at 12.
            int round1CategoryStart = 0;
            switch (round) {
                case Logic.RoundType.DoubleJeopardy:
                    round1CategoryStart = Categories.CategoriesPerNormalRound;
                    break;
                case Logic.RoundType.FinalJeopardy:
                    round1CategoryStart = Categories.CategoriesPerNormalRound * Categories.NormalRoundsPerGame;
                    break;
            }

            int categoriesForRoundCount = round == Logic.RoundType.FinalJeopardy ? Categories.CategoriesForFinalRound : Categories.CategoriesPerNormalRound;

            for (int i = round1CategoryStart; i < round1CategoryStart + categoriesForRoundCount; ++i) {
                // Find returns null when the store did not return a category with that reference;
                // the null is still added so FillInGaps can replace it in position. A Content
                // array shorter than the expected layout throws here.
                var cat = categories.Find( c => c.Reference == challenge.Content[i].CategoryReference );
                organizedCategories.AddCategory (round, cat);
            }
        }

        /// <summary>
        /// Replaces null entries in a round with store categories, keeping every other entry in its
        /// position.
        /// </summary>
        private void FillInGaps(Logic.RoundType roundType, CategoriesByRound categories)
        {
            List<Category> categoryList = categories.GetCategories(roundType);

            List<int> nullIndexes = new List<int>();
            for (int i = 0; i < categoryList.Count; i++) {
                if (categoryList[i] == null) {
                    nullIndexes.Add(i);
                }
            }

            if (nullIndexes.IsEmpty()) {
                return;
            }

            // Requests one category per gap and assigns them by position, so the store must return
            // at least nullIndexes.Count categories.
            List<Category> recoveryCategoryList = CategoryAndQuestionStore.GetCategories(nullIndexes.Count, string.Empty, null, ContentDifficultyFilter.None);

            for (int i = 0; i < nullIndexes.Count; ++i) {
                categoryList[nullIndexes[i]] = recoveryCategoryList[i];
            }

            // The list was already edited in place, because GetCategories returns the stored list;
            // this call stores it again unchanged.
            categories.SetCategories(roundType, categoryList);
        }
    }
}
