/*
 * Holds a game's categories split by round type, with one list each for Jeopardy, DoubleJeopardy
 * and FinalJeopardy, all created empty in the constructor. Callers fill the lists per round, read
 * them back per round or as one flat list, and swap single entries in place. Getters hand out the
 * stored lists themselves, so a caller that edits a returned list edits this object's state.
 */
using System;
using System.Collections.Generic;
using Model;

namespace Game
{
    public class CategoriesByRound
    {
        /// <summary>
        /// One list per round type; any round type the constructor did not create is absent until
        /// SetCategories adds it.
        /// </summary>
        private Dictionary<Logic.RoundType, List<Category>> categories;

        public CategoriesByRound()
        {
            categories = new Dictionary<Logic.RoundType, List<Category>>();

            // The lists are created up front so the Add and Get methods can index by round type
            // without first checking that the key exists.
            categories[Logic.RoundType.Jeopardy] = new List<Category>();
            categories[Logic.RoundType.DoubleJeopardy] = new List<Category>();
            categories[Logic.RoundType.FinalJeopardy] = new List<Category>();
        }

        public List<Category> FlattenCategories()
        {
            var combinedCategories = new List<Category>();

            // Rounds are concatenated in the dictionary's enumeration order, which this code does
            // not sort.
            foreach (var categoryList in categories)
            {
                combinedCategories.AddRange(categoryList.Value);
            }

            return combinedCategories;
        }

        /// <summary>
        /// Stores the given list itself rather than a copy and replaces whatever that round held
        /// before.
        /// </summary>
        public void SetCategories(Logic.RoundType roundType, List<Category> categories)
        {
            this.categories[roundType] = categories;
        }

        /// <summary>
        /// Takes the first final-round category, so this throws ArgumentOutOfRangeException while
        /// the final list is empty.
        /// </summary>
        public Category GetFinalJeopardyCategory()
        {
            return categories [Logic.RoundType.FinalJeopardy][0];
        }

        public List<Category> GetJeopardyCategories()
        {
            return GetCategories(Logic.RoundType.Jeopardy);
        }

        public List<Category> GetDoubleJeopardyCategories() {
            return GetCategories (Logic.RoundType.DoubleJeopardy);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a round type that was never created or set.
        /// </summary>
        public List<Category> GetCategories(Logic.RoundType roundType)
        {
            return categories [roundType];
        }

        public void AddCategory(Logic.RoundType roundType, Category cat)
        {
            categories [roundType].Add (cat);
        }

        public void AddFinalJeopardyCategory(Category cat)
        {
            categories [Logic.RoundType.FinalJeopardy].Add (cat);
        }

        public void AddJeopardyCategories(List<Category> cats)
        {
            categories [Logic.RoundType.Jeopardy].AddRange (cats);
        }

        public void AddDoubleJeopardyCategories(List<Category> cats) {
            categories [Logic.RoundType.DoubleJeopardy].AddRange (cats);
        }

        public void AddFinalJeopardyCategories(List<Category> cats) {
            categories [Logic.RoundType.FinalJeopardy].AddRange (cats);
        }

        public int Count(Logic.RoundType roundType)
        {
            return GetCategories(roundType).Count;
        }

        public bool FinalJeopardyRoundFull()
        {
            // True once the final round holds at least the configured number of entries, so an
            // overfilled list also counts as full.
            return Count(Logic.RoundType.FinalJeopardy) >= SettingsStore.GetInt("questions_per_final_round");
        }

        public void ReplaceJeopardyCategory(Category oldCat, Category newCat)
        {
            ReplaceCategory(Logic.RoundType.Jeopardy, oldCat, newCat);
        }

        public void ReplaceDoubleJeopardyCategory(Category oldCat, Category newCat)
        {
            ReplaceCategory(Logic.RoundType.DoubleJeopardy, oldCat, newCat);
        }

        public void ReplaceFinalJeopardyCategory(Category oldCat, Category newCat)
        {
            ReplaceCategory(Logic.RoundType.FinalJeopardy, oldCat, newCat);
        }

        /// <summary>
        /// IndexOf uses equality and finds only the first match, so only that occurrence is
        /// replaced. An oldCat not in the list leaves the round unchanged.
        /// </summary>
        public void ReplaceCategory(Logic.RoundType roundType, Category oldCat, Category newCat)
        {
            var oldCatIndex = categories[roundType].IndexOf(oldCat);

            if (oldCatIndex < 0)
            {
                return;
            }

            categories[roundType][oldCatIndex] = newCat;
        }
    }
}
