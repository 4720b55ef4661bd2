/*
 * Adds progress to player achievements tied to a game action and answers whether each one-time
 * achievement is still open to award. AddProgress looks up every achievement for the action,
 * advances the incomplete ones and reports them in one batch to OnAddProgress listeners. Each
 * Eligible check is false once its achievement is completed, and most also require the matching
 * game state, such as owning collectibles.
 */
using System;
using System.Collections.Generic;

using Model;

namespace Utilities
{
	public static class AchievementHelper
	{
		public static event Action<List<AchievementProgress>> OnAddProgress;

		public static void AddProgress(string action, int progress = 1)
		{
			List<AchievementProgress> newProgresses = new List<AchievementProgress>();
			// Completed achievements are skipped, so the reported list holds only achievements
			// that actually advanced, each with the amount added rather than its new total.
			foreach (Achievement achievement in AchievementStore.GetByAction(action)) {
				PlayerAchievement playerAchievement = PlayerAchievementStore.Get(achievement.Reference);
				if (!playerAchievement.Completed) {
					playerAchievement.AddProgress(progress);
					newProgresses.Add(new AchievementProgress(achievement.Reference, progress));
				}
			}
			// Listeners are not notified when nothing advanced, for example when every achievement
			// for the action is already complete.
			if (OnAddProgress != null && !newProgresses.IsEmpty()) {
				OnAddProgress(newProgresses);
			}
		}

		public static bool EligibleForCollectibleFirstCompleteSet()
		{
			return !PlayerAchievementStore.HasCompleted("collectible_first_complete_set") && PlayerCollectibleStore.HighestCompleteTier > 0;
		}

		public static bool EligibleForGameFirstDailyDouble(bool inDailyDouble)
		{
			return !PlayerAchievementStore.HasCompleted("game_first_daily_double") && inDailyDouble;
		}

		public static bool EligibleForCollectibleFirstMerge()
		{
			// A highest tier above 1 means the player holds a collectible of tier 2 or higher.
			return !PlayerAchievementStore.HasCompleted("collectible_first_merge") && PlayerCollectibleStore.HighestTierWithCollectibles() > 1;
		}

		public static bool EligibleForCollectibleFirstMergeable()
		{
			return !PlayerAchievementStore.HasCompleted("collectible_first_mergeable") && PlayerCollectibleStore.CanUpgradeCollectibles;
		}

		public static bool EligibleForCollectibleFirstUnlock()
		{
			return !PlayerAchievementStore.HasCompleted("collectible_first_unlock") && PlayerCollectibleStore.HasAtLeastOneCollectible;
		}

		public static bool EligibleForGameFirstShowFinished()
		{
			return !PlayerAchievementStore.HasCompleted("game_first_show_finished");
		}

		public static bool EligibleForGameFirstWin()
		{
			return !PlayerAchievementStore.HasCompleted("game_first_win");
		}

		public static bool EligibleForGameTutorialFinished()
		{
			return !PlayerAchievementStore.HasCompleted("game_tutorial_finished");
		}

		public static bool EligibleForFirstClueChosen()
		{
			return !PlayerAchievementStore.HasCompleted("game_first_clue_chosen");
		}

		public static bool EligibleForMoneyPotFirstClaim()
		{
			return !PlayerAchievementStore.HasCompleted("money_pot_first_claim") && CurrencyPotStore.IsClaimableByTime;
		}

		public static bool EligibleForPowerupsFirstUse()
		{
			return !PlayerAchievementStore.HasCompleted("powerups_first_use");
		}

		public static bool EligibleForStageFactSeen(Stage stage)
		{
			Stage firstNonSpecialStage = StageStore.FirstNonSpecialStage();
			// The first non-special stage never qualifies; every other stage has its own
			// achievement reference.
			if (firstNonSpecialStage.Reference == stage.Reference) {
				return false;
			}
			string achievementReference = AchievementType.StageFactSeen(stage);
			return !PlayerAchievementStore.HasCompleted(achievementReference);
		}

		public static bool EligibleForCollectiveGathererTier(int tierLevel)
		{
			string achievementReference = AchievementType.CollectibleGathererTier(tierLevel);
			// Earlier tiers stay eligible too: with a highest complete tier of 3, tiers 1 to 3
			// qualify unless already completed.
			return !PlayerAchievementStore.HasCompleted(achievementReference) && PlayerCollectibleStore.HighestCompleteTier >= tierLevel;
		}

		public static bool EligibleForCategoryShufflerSeen(Stage stage)
		{
			return !PlayerAchievementStore.HasCompleted("category_shuffler_seen") && stage.ShufflerEnabled;
		}

		public static bool EligibleForFullSetBonusReceive()
		{
			return !PlayerAchievementStore.HasCompleted("full_set_bonus_receive");
		}

		public static bool EligibleForFirstSocialChallengePanelView()
		{
			return !PlayerAchievementStore.HasCompleted("social_challenge_panel_first_view");
		}
	}
}

/// <summary>
/// Immutable pair sent to OnAddProgress: an achievement reference and the progress just added to
/// it.
/// </summary>
public struct AchievementProgress
{

	public readonly string Reference;
	public readonly int Progress;

	public AchievementProgress(string reference, int progress)
	{
		Reference = reference;
		Progress = progress;
	}
}
