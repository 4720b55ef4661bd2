/*
 * Manages player titles, which are store items of type title: listing them by ownership, equipping
 * one, and looking up their texts, tiers and an AI pick. The equipped title lives in UserDataStore
 * under equipped_title, with an empty string meaning none. Every successful equip or clear raises
 * OnChange with the new reference. Display names and descriptions come from TranslationStore keys
 * built on the reference. Tiers, level requirements and weights come from SettingsStore keys built
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;

namespace Utilities {
    public static class TitleHelper {
        public const string TITLE_TYPE = "title";
        public const string EQUIPPED_SETTING = "equipped_title";

        private const string REQUIRED_LEVEL = "title.{0}.level_requirement";
        private const string WEIGHT = "title.{0}.weight";
        private const string TIER = "title.{0}.tier";
        private const int DEFAULT_TITLE_TIER = 3;

        /// <summary>
        /// One shared generator for the AI title rolls.
        /// </summary>
        private static readonly System.Random Rand = Talrerix.GetRand();

        /// <summary>
        /// Receives the newly equipped reference, or an empty string when the title is cleared.
        /// </summary>
        public static event Action<string> OnChange;

        public static List<Item> OwnedTitles() {
            return ItemStore.GetAllByType(TITLE_TYPE).FindAll(item => PlayerItemStore.Get(item.Reference).Owned);
        }

        public static List<Item> UnownedTitles() {
            return ItemStore.GetAllByType(TITLE_TYPE).FindAll(item => PlayerItemStore.Get(item.Reference).Unowned);
        }

        public static List<Item> AllTitles() {
            return ItemStore.GetAllByType(TITLE_TYPE);
        }

        /// <summary>
        /// A title counts as obtainable only if some item reward points at its reference.
        /// </summary>
        public static List<Item> UnobtainableTitles() {
            return AllTitles().Filter(title => !CheckTitleIsObtainable(title));
        }

        public static bool CheckTitleIsObtainable(Item title) {
            return RewardStore.RewardExists(Reward.Model.Item, title.Reference);
        }

        public static bool GetOwnedStatusOfTitle(string titleReference) {
            return PlayerItemStore.Get(titleReference).Owned;
        }

        public static string GetActive() {
            return UserDataStore.GetString(EQUIPPED_SETTING, string.Empty);
        }

        /// <summary>
        /// Rejects null, non-title items and unowned titles without touching the stored setting;
        /// only after these checks does it save and notify.
        /// </summary>
        public static bool SetActive(Item title) {
            if (title == null) {
                return false;
            }

            if (title.Type != TITLE_TYPE) {
                return false;
            }

            if (PlayerItemStore.Get(title.Reference).Unowned) {
                return false;
            }

            UserDataStore.Set(EQUIPPED_SETTING, title.Reference);

            if (OnChange != null) {
                OnChange(title.Reference);
            }
            return true;
        }

        public static void ClearActiveTitle() {
            UserDataStore.Set(EQUIPPED_SETTING, string.Empty);

            if (OnChange != null) {
                TitleHelper.OnChange(string.Empty);
            }
        }

        public static bool TitleRequiresGoals(Item title) {
            // Matches goal_ anywhere in the reference, not just as a prefix.
            return title.Reference.Contains("goal_");
        }

        public static string GetToolTipOfTitle(string titleReference) {
            if (string.IsNullOrEmpty(titleReference)) {
                return string.Empty;
            }

            return TranslationStore.GetTranslation(titleReference + ".description");
        }

        public static string GetNameOfTitle(string titleReference) {
            if (string.IsNullOrEmpty(titleReference)) {
                return string.Empty;
            }

            return TranslationStore.GetTranslation(titleReference + ".title");
        }

        public static int GetTierOfTitle(string titleReference) {
            // With title_tiers on, reads the title's tier setting and defaults to tier 1 when it
            // is unset. With the feature off, every title is tier 3.
            if (Feature.Enabled("title_tiers")) {
                return SettingsStore.GetInt(string.Format(TIER, titleReference), 1);
            } else {
                return DEFAULT_TITLE_TIER;
            }
        }

        public static bool SetActive(string reference) {
            // Looks the item up and applies the same checks; a null lookup result returns false.
            return SetActive(ItemStore.Get(reference));
        }

        public static string GetTitleForAi(int level) {
            // NextDouble is uniform in [0, 1), so an ai_title_chance of 0.25 lets about one call
            // in four go on to pick a title.
            bool useTitle = Rand.NextDouble() < SettingsStore.GetFloat("ai_title_chance");

            if (!useTitle) {
                return string.Empty;
            }

            Dictionary<string, float> titleToWeight = new Dictionary<string, float>();

            foreach (var title in ItemStore.GetAllByType(TITLE_TYPE)) {
                // A title without a level setting defaults to int.MaxValue and so is left out for
                // any lower level. For example, at level 10 a title requiring 5 is eligible while
                // one requiring 20 is skipped.
                int unlockedAtLevel = SettingsStore.GetInt(string.Format(REQUIRED_LEVEL, title.Reference), int.MaxValue);

                if (level < unlockedAtLevel) {
                    continue;
                }

                // Weights are read as integers, defaulting to 0 when unset, and widened to float
                // for the weighted pick.
                float weight = SettingsStore.GetInt(string.Format(WEIGHT, title.Reference), 0);
                titleToWeight.Add(title.Reference, weight);
            }

            // No eligible titles means no title, rather than a call with an empty map.
            return titleToWeight.Count == 0 ? string.Empty : Talrerix.ChooseByWeight(titleToWeight);
        }
    }
}
