/*
 * Assembles categories for a game's rounds, using counts read from settings. Themed categories
 * from a stage's pack are placed first, and PopulateThemedCategories returns how many it drew.
 * PopulateGlobalCategories then takes that count to shrink its request and fills each round's
 * remaining slots. PopulateFirstTimeCategories instead fills every round from a fixed list of
 * references. EnsureFinalJeopardyHasMostDifficultQuestion can swap the hardest category into the
 * final round.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using Model;

namespace Game
{
	public static class Categories {
		public static int NormalRoundsPerGame => SettingsStore.GetInt("rounds_per_game");
		public static int CategoriesPerNormalRound => SettingsStore.GetInt("categories_per_round");
		public static int CategoriesForFinalRound => SettingsStore.GetInt("questions_per_final_round");
		/// <summary>
		/// For example, with 6 categories per round, 2 normal rounds and 1 final category, the
		/// total is 6 * 2 + 1 = 13.
		/// </summary>
		public static int TotalCategoriesRequired {
			get {
				var count = 0;
				count += CategoriesPerNormalRound * NormalRoundsPerGame;
				count += CategoriesForFinalRound;
				return count;
			}
		}

		public static List<string> FirstTimeCategoryReferences {
			get {
				var referencesRaw = SettingsStore.GetString("ftue.rigged_categories");
				var references = new List<string>();
				// Whitespace is stripped before splitting, so "a, b" yields "a" and "b". An empty
				// setting yields a single empty entry.
				references.AddRange(Regex.Replace(referencesRaw, @"\s+", string.Empty).Split(','));
				return references;
			}
		}

		// Returns the number of themed categories added
		public static int PopulateThemedCategories(Stage stage, CategoriesByRound organizedCategories, List<Category> toExclude) {
			var packReference = stage.PackReference;
			var availableNum = CategoryAndQuestionStore.UseableCategoriesLeft(packReference);
			// An exhausted pack is reset and recounted only when the stage allows themed content
			// to be recycled.
			if (availableNum == 0 && stage.RecycleThemedContent) {
				CategoryAndQuestionStore.ResetCategoriesAndQuestionsForPack(packReference);
				availableNum = CategoryAndQuestionStore.UseableCategoriesLeft(packReference);
			}

			// A themed final round adds one slot to both bounds.
			var minThemed = stage.MinimumThemedCategories + (stage.FinalJeopardyThemed ? 1 : 0);
			var maxThemed = stage.MaximumThemedCategories + (stage.FinalJeopardyThemed ? 1 : 0);
			// Random.Next excludes its upper bound, hence the +1. With min 2 and max 3, the pick
			// is 2 or 3, then capped by what the pack still holds.
			var categoriesToAdd = Math.Min(availableNum, new System.Random().Next(minThemed, maxThemed + 1));
			// This returns either exactly the requested number of categories or none.
			var themedCategories = GetStageSpecificCategoriesIfPossible(stage, toExclude.ToArray(), categoriesToAdd);
			themedCategories.Shuffle();
			// After sorting by ascending maximum difficulty, the last entry is the hardest, which
			// is the one handed to the final round.
			themedCategories.Sort((c1, c2) => c1.MaxQuestionDifficulty.CompareTo(c2.MaxQuestionDifficulty));
			var numThemedCategoriesGiven = themedCategories.Count;

			if (stage.FinalJeopardyThemed && themedCategories.Count > 0) {
				organizedCategories.AddFinalJeopardyCategory(themedCategories[themedCategories.Count - 1]);
				themedCategories.RemoveAt(themedCategories.Count - 1);
			}

			// With fewer themed categories than rounds, each goes to a different randomly chosen
			// round, and the final round is skipped if it is already full.
			if (themedCategories.Count < Logic.GameRounds.Length) {
				var availableRounds = new List<Logic.RoundType>(Logic.GameRounds);
				if (organizedCategories.FinalJeopardyRoundFull()) {
					availableRounds.Remove(Logic.RoundType.FinalJeopardy);
				}
				for (var i = 0; i < themedCategories.Count; i += 1) {
					var round = availableRounds.PickOne();
					availableRounds.Remove(round);
					organizedCategories.AddCategory(round, themedCategories[i]);
				}
			} else {
				// Otherwise the hardest category fills the final round if it has room. The rest
				// alternate between the first two entries of Logic.GameRounds.
				if (!organizedCategories.FinalJeopardyRoundFull()) {
					organizedCategories.AddFinalJeopardyCategory(themedCategories[themedCategories.Count - 1]);
					themedCategories.RemoveAt(themedCategories.Count - 1);
				}
				var rounds = Logic.GameRounds;
				for (var i = 0; i < themedCategories.Count; i += 1) {
					var round = rounds[i % 2];
					organizedCategories.AddCategory(round, themedCategories[i]);
				}
			}

			// The count includes any category that went to the final round.
			return numThemedCategoriesGiven;
		}

		public static void PopulateGlobalCategories(CategoriesByRound organizedCategories, int numThemedCategoriesAdded, List<Category> toExclude, ContentDifficultyFilter difficulty = ContentDifficultyFilter.None) {
			var categories = Categories.GetCategories(TotalCategoriesRequired - numThemedCategoriesAdded, string.Empty, toExclude.ToArray(), difficulty);
			categories.Shuffle();
			categories.Sort((c1, c2) => c1.MaxQuestionDifficulty.CompareTo(c2.MaxQuestionDifficulty));
			// Worked example (6 per round, 2 rounds, 1 final, 3 themed: 1 in Jeopardy, 2 in Double
			// Jeopardy): 10 are fetched. Jeopardy takes indices 0-4, Double Jeopardy takes 5-8,
			// and the final takes 9. If the fetch comes back short, the early returns stop once
			// the list runs out.
			var jNeeded = CategoriesPerNormalRound - organizedCategories.Count(Logic.RoundType.Jeopardy);
			organizedCategories.AddJeopardyCategories(categories.GetRange(0, Math.Min(jNeeded, categories.Count)));
			if (jNeeded >= categories.Count) {
				return;
			}
			var djNeeded = CategoriesPerNormalRound - organizedCategories.Count(Logic.RoundType.DoubleJeopardy);
			organizedCategories.AddDoubleJeopardyCategories(categories.GetRange(jNeeded, Math.Min(djNeeded, categories.Count - jNeeded)));
			if (djNeeded + jNeeded >= categories.Count) {
				return;
			}
			var fjNeeded = CategoriesForFinalRound - organizedCategories.Count(Logic.RoundType.FinalJeopardy);
			organizedCategories.AddFinalJeopardyCategories(categories.GetRange(djNeeded + jNeeded, Math.Min(fjNeeded, categories.Count - djNeeded - jNeeded)));
		}

		public static void PopulateFirstTimeCategories(CategoriesByRound organizedCategories) {
			var categoryIds = FirstTimeCategoryReferences;

			// The first N references fill Jeopardy, the next N fill Double Jeopardy and the last
			// fills the final round, so the setting must list at least 2N references or GetRange
			// throws.
			var categories = CategoryAndQuestionStore.FetchSpecificCategories(categoryIds.GetRange(0, CategoriesPerNormalRound).ToArray());
			categories.Shuffle();
			organizedCategories.AddJeopardyCategories(categories);

			categories = CategoryAndQuestionStore.FetchSpecificCategories(categoryIds.GetRange(CategoriesPerNormalRound, CategoriesPerNormalRound).ToArray());
			categories.Shuffle();
			organizedCategories.AddDoubleJeopardyCategories(categories);

			organizedCategories.AddFinalJeopardyCategory(CategoryAndQuestionStore.FetchSpecificCategory(categoryIds.Last()));
		}

		public static void EnsureFinalJeopardyHasMostDifficultQuestion(CategoriesByRound categories) {
			var fjCat = categories.GetFinalJeopardyCategory();
			var allCategories = categories.FlattenCategories();
			allCategories.Sort((c1, c2) => c1.MaxQuestionDifficulty.CompareTo(c2.MaxQuestionDifficulty));
			var mostDifficult = allCategories.Last();
			// The swap happens only when the hardest category sits outside the final round and is
			// strictly harder. Both normal-round replacements are called because the category may
			// be in either round.
			if (mostDifficult.Reference != fjCat.Reference && mostDifficult.MaxQuestionDifficulty > fjCat.MaxQuestionDifficulty) {
				categories.ReplaceFinalJeopardyCategory(fjCat, mostDifficult);
				categories.ReplaceJeopardyCategory(mostDifficult, fjCat);
				categories.ReplaceDoubleJeopardyCategory(mostDifficult, fjCat);
			}
		}

		private static List<Category> GetStageSpecificCategoriesIfPossible(Stage stage, Category[] existingCategories, int count = -1) {
			// A count of -1 means the per-game amount is read from settings.
			var categoriesPerGame = count == -1 ? SettingsStore.GetInt("stage_specific_categories_per_game") : count;
			var packReference = stage.PackReference;
			if (PackStore.HasPack(packReference) && CategoryAndQuestionStore.UseableCategoriesLeft(packReference) >= categoriesPerGame) {
				var categories = Categories.GetCategories(categoriesPerGame, packReference, existingCategories);
				if (categories.Count == categoriesPerGame) {
					return categories;
				}
			}
			return new List<Category>();
		}

		private static List<Category> GetCategories(int count, string packReference, Category[] existingCategories, ContentDifficultyFilter difficulty = ContentDifficultyFilter.None) {
			// Players at or below the beginner level cap only get categories that still have all
			// their questions unused.
			var isBeginner = UserDataStore.Level <= SettingsStore.GetInt("beginner_player_max_level");
			if (isBeginner) {
				return CategoryAndQuestionStore.GetCategoriesWithAllTheirQuestionsRemaining(count, packReference, existingCategories, difficulty);
			}
			return CategoryAndQuestionStore.GetCategories(count, packReference, existingCategories, difficulty);
		}
	}
}
