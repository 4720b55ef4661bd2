/*
 * Static helpers for the stage screens. They decide whether a stage shows a "new" badge and
 * whether a category is themed for it. They also compute reward multipliers and reward tier
 * windows and choose which stage to focus after an unlock. Stages are split between two carousels:
 * any Special stage belongs to Events and every other stage to Journey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Utilities;

namespace View
{
  public static class StageHelper
  {
    public enum Carousel
    {
      Journey,
      Events
    }

    public struct StageAndContainingCarousel
    {
      public readonly Model.Stage Stage;
      public readonly Carousel Carousel;

      public StageAndContainingCarousel(Model.Stage stage, Carousel carousel)
      {
        Stage = stage;
        Carousel = carousel;
      }
    }

    /// <summary>
    /// Width of the reward window in RewardRangeForPoints. The rewards list needs at least this
    /// many entries, otherwise the first index lookup is negative and the List indexer throws.
    /// </summary>
    private const int FINAL_RESULT_TIER_COUNT = 4;

    public static bool ShouldShowNewIconForStage(Model.Stage stage, User user)
    {
      // Tournament stages also need their tournament to be active before they show the badge.
      if (stage.IsTournamentStage)
        return stage.IsNewForUser && stage.Tournament.Active && stage.IsUnlocked(user);
      return stage.IsNewForUser && stage.IsUnlocked(user);
    }

    public static bool IsCategoryThemed(Model.Category category, Model.Stage stage)
    {
      if (!stage.Special)
        return false;
      return category.IsThemed(stage.PackReference);
    }

    public static int EventRewardMultiplier(Model.EventReward r, int userLevel)
    {
      // soft_currency rewards scale by the cost amount of the last stage unlocked at userLevel.
      // Every other reward uses 1.
      return r.RewardReference == "soft_currency"
        ? StageStore.LastUnlockedStage(userLevel).Cost(userLevel).Amount
        : 1;
    }

    /// <summary>
    /// Returns inclusive first and last indices of a window of up to four rewards. With ten rewards
    /// at thresholds 10, 20 … 100, 150 points exceeds rewards[6] (70) and gives (6, 9). 25 points
    /// finds its first threshold at or above 25 at index 2 (30) and gives (2, 5). 70 points does
    /// not exceed 70, so it takes the loop, stops at index 6 and is clamped to (6, 9).
    /// </summary>
    public static Pair<int, int> RewardRangeForPoints(System.Collections.Generic.List<Model.EventReward> rewards, int points)
    {
      if (points > rewards[rewards.Count - FINAL_RESULT_TIER_COUNT].PointThreshold)
      {
        return Pair.Create(rewards.Count - FINAL_RESULT_TIER_COUNT, rewards.Count - 1);
      }
      else
      {
        // Defaults to the last entry if no threshold reaches the points, and the window is then
        // clamped to that single index.
        var index = rewards.Count - 1;
        for (var i = 0; i < rewards.Count; i++)
        {
          if (points <= rewards[i].PointThreshold)
          {
            index = i;
            break;
          }
        }
        return Pair.Create(index, Math.Min(index + FINAL_RESULT_TIER_COUNT - 1, rewards.Count - 1));
      }
    }

    public static string StageToFocusAfterUnlockingNewStage(User user)
    {
      // After an unlock, focus stays on the last played stage unless that stage was Special. In
      // that case it moves to the last stage unlocked at user.Level - 1.
      var lastPlayedStage = user.LastPlayedStage;
      if(lastPlayedStage.Special)
      {
        return StageStore.LastUnlockedStage(user.Level - 1).Reference;
      }
      return lastPlayedStage.Reference;
    }

    public static string LastUnlockedStageReference(User user)
    {
      return StageStore.LastUnlockedStage(user.Level).Reference;
    }

    public static string FirstSpecialStageReference()
    {
      // Takes the first Special stage in StageStore.All() order, or returns null when there is
      // none.
      var list = new List<Model.Stage>(StageStore.All()).Filter(stg => stg.Special);
      if(list.IsDefinedAndHasElements())
      {
        return list.First().Reference;
      }
      return null;
    }

    public static List<Model.Stage> SortedStagesForCarousel(Model.Stage[] allStages, Carousel carousel)
    {
      return SortedStagesByCarousel(allStages).Filter(stageAndCarousel => stageAndCarousel.Carousel == carousel).Map(stageAndCarousel => stageAndCarousel.Stage);
    }

    public static Carousel CarouselForStage(Model.Stage[] allStages, Model.Stage stage)
    {
      // List.Find returns the default struct when no entry matches, so an unknown stage reports
      // Journey, the enum's first value. The match compares stages with ==.
      return SortedStagesByCarousel(allStages).Find(stageAndCarousel => stageAndCarousel.Stage == stage).Carousel;
    }

    /// <summary>
    /// Keeps the order of allStages and only tags each stage with its carousel.
    /// </summary>
    private static List<StageAndContainingCarousel> SortedStagesByCarousel(Model.Stage[] allStages)
    {
      var list = new List<StageAndContainingCarousel>();

      foreach (var stage in allStages)
      {
        list.Add(new StageAndContainingCarousel(stage, stage.Special ? Carousel.Events : Carousel.Journey));
      }

      return list;
    }
  }
}
