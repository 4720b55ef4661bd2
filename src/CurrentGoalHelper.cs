/*
 * Keeps the player's daily and weekly goals current and feeds game events into them as pending
 * progress. Most entry points return early when the daily_goals feature is disabled. Methods that
 * record or reset progress first call UpdateCurrentGoalsAndLog, so expired goals are replaced and
 * logged before anything is recorded. Each Record method turns one game outcome into a goal type
 * and an amount and passes both to the goals' RecordPendingProgress.
 * ApplyPendingProgressIfApplicable later moves pending progress into real progress and reports
 * whether that completed the goal.
 */
using System;
using Model;
using UnityEngine;
using Utilities;

public static class CurrentGoalHelper
{

	public const string GOAL_TYPE_WIN_JD = "win_jd";
	public const string GOAL_TYPE_COLLECT_GEMS = "collect_gems";
	public const string GOAL_TYPE_WIN_STREAK = "win_streak";
	public const string GOAL_TYPE_GAME_COMPLETION = "game_completion";
	public const string GOAL_TYPE_CORRECT_CLUES = "correct_clues";
	public const string GOAL_TYPE_DAILY_DOUBLES_FOUND = "daily_doubles_found";
	public const string GOAL_TYPE_WIN_GAMES = "win_games";
	public const string GOAL_TYPE_COMPLETE_DAILY_GOALS = "complete_daily_goal";
	public const string GOAL_TYPE_PLAY_TOURNAMENT_GAMES = "play_tournament_games";

	/// <summary>
	/// Updates the current goals if their expiration has passed and records this change to the log if they have been updated.
	/// </summary>
	/// <param name="user">The user.</param>
	/// <returns>Whether or not the current goals have in fact been (successfully) updated</returns>
	public static bool UpdateCurrentGoalsAndLog(User user)
	{
		// Ended goals are logged before UpdateGoals runs, while the groups still hold the expired
		// goals; this logging happens even when the update then returns false.
		if (PlayerGoalStore.DailyGoals.AreExpired)
			PlayerGoalStore.DailyGoals.Goals.ForEach(LogGoalEnded);
		if (PlayerGoalStore.WeeklyGoals.AreExpired)
			PlayerGoalStore.WeeklyGoals.Goals.ForEach(LogGoalEnded);
		// Captured before UpdateGoals, so the weekly decision reflects the state before the
		// update; weekly goals are logged as received only if they had expired or none existed.
		bool weeklyNeedsUpdate = PlayerGoalStore.WeeklyGoals.AreExpired || PlayerGoalStore.WeeklyGoals.Goals.Count == 0;
		bool shouldReport = PlayerGoalStore.UpdateGoals(user);
		if (!shouldReport) return false;
		
		// Daily goals are logged as received whenever UpdateGoals returns true.
		PlayerGoalStore.DailyGoals.Goals.ForEach(LogGoalReceived);
		if (weeklyNeedsUpdate)
			PlayerGoalStore.WeeklyGoals.Goals.ForEach(LogGoalReceived);

		return true;
		
	}

	public static bool ShouldShowDailyGoalModalInLobby(User user)
	{
		if (Feature.Disabled("daily_goals")) return false;

		// The unclaimed-goal check comes before the update, so a player with nothing unclaimed
		// never triggers a goal refresh from here.
		if (!PlayerGoalStore.HasUnclaimedGoal) return false;

		UpdateCurrentGoalsAndLog(user);
		
		if (PlayerGoalStore.HasUnseenProgress || !PlayerGoalStore.DailyGoals.IntroducedToUser) return true;
		
		return false;
	}

	public static void RecordAttemptAtGoalIfApplicable(User user)
	{
		if (Feature.Disabled("daily_goals")) return;

		UpdateCurrentGoalsAndLog(user);
		if (PlayerGoalStore.DailyGoals.Goals.IsEmpty()) return;
		
		PlayerGoalStore.DailyGoals.RecordGamePlayed();
	}

	public struct ApplyProgressResult
	{
		public readonly int ProgressApplied;
		public readonly bool JustCompletedGoal;
		
		public ApplyProgressResult(int progressApplied, bool justCompletedGoal)
		{
			ProgressApplied = progressApplied;
			JustCompletedGoal = justCompletedGoal;
		}
	}

	public static ApplyProgressResult? ApplyPendingProgressIfApplicable(PlayerGoal goal)
	{
		// Returns null, not a zero result, when the feature is disabled.
		if (Feature.Disabled("daily_goals")) return null;

		// Example: a goal that is incomplete before applying and complete after gives
		// JustCompletedGoal true and adds 1 to goal_win_games_complete for type win_games. A goal
		// that was already complete stays false.
		bool wasAlreadyComplete = goal.ProgressCompleted;
		int progressApplied = goal.ApplyPendingProgress();
		bool wasJustCompleted = !wasAlreadyComplete && goal.ProgressCompleted;

		if (wasJustCompleted) AchievementHelper.AddProgress(string.Format(("goal_{0}_complete"), goal.Goal.Type), 1);

		return new ApplyProgressResult(progressApplied, wasJustCompleted);
	}

	public static void ResetPendingProgressIfApplicable(User user)
	{
		if (Feature.Disabled("daily_goals")) return;

		UpdateCurrentGoalsAndLog(user);
		PlayerGoalStore.DailyGoals.Goals.ForEach(goal => goal.ResetPendingProgress());
	}

	public static void RecordPendingProgressIfApplicable(User user, string goalType, int progressDiff = 1, bool recordMax = false)
	{
		if (Feature.Disabled("daily_goals")) return;

		UpdateCurrentGoalsAndLog(user);
		PlayerGoalStore.DailyGoals.Goals.ForEach(goal => goal.RecordPendingProgress(goalType, progressDiff, recordMax));
		PlayerGoalStore.WeeklyGoals.Goals.ForEach(goal => goal.RecordPendingProgress(goalType, progressDiff, recordMax));
	}

	public static void RecordGameCompleteIfApplicable(User user)
	{
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_GAME_COMPLETION);
	}

	public static void RecordGameWonIfApplicable(User user, global::Game.Logic model)
	{
		if (!model.PlayerWon()) return;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_WIN_GAMES);
	}

	public static void RecordCorrectClueIfApplicable(User user, AnswerQuestionResult questionResult)
	{
		if (!questionResult.Correct) return;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_CORRECT_CLUES);
	}

	public static void RecordDailyDoubleFoundIfApplicable(User user, AnswerQuestionResult questionResult)
	{
		if (!questionResult.WasDailyDouble) return;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_DAILY_DOUBLES_FOUND);
	}

	public static void RecordWinJdIfApplicable(User user, global::Game.Rewards rewards)
	{
		if (rewards == null) return;
		if (rewards.TotalSoftCurrencyGranted <= 0) return;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_WIN_JD, (int)rewards.TotalSoftCurrencyGranted);
	}

	public static void RecordCollectGemsIfApplicable(User user, global::Game.Rewards rewards)
	{
		if (rewards == null) return;
		
		int numCollectiblesGranted = 0;
		// Sums the quantities of all granted collectibles: rewards of 3 and 2 record 5, and no
		// collectibles still records 0.
		foreach (var collectionReward in rewards.CollectiblesGranted.GetAllRewards())
			numCollectiblesGranted += collectionReward.Quantity;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_COLLECT_GEMS, numCollectiblesGranted);
	}

	public static void RecordWinStreakIfApplicable(User user)
	{
		int winStreakThreshold = SettingsStore.GetInt("win_streak_goal_threshold");
		// Each call at or above the threshold records 1; with a threshold of 3, streaks of 3, 4
		// and 5 each add progress.
		if (user.WinStreak < winStreakThreshold) return;
		
		RecordPendingProgressIfApplicable(user, GOAL_TYPE_WIN_STREAK);
	}

	public static void RecordDailyGoalCompleteIfApplicable()
	{
		PlayerGoalStore.WeeklyGoals.Goals.ForEach(goal =>
		{
			// Only weekly goals of exactly this type are touched; daily goals are not.
			if (goal.Goal.Type != GOAL_TYPE_COMPLETE_DAILY_GOALS) return;
			
			goal.RecordPendingProgress(GOAL_TYPE_COMPLETE_DAILY_GOALS, 1);
		});
	}

	public static void RecordPlayTournamentGamesIfApplicable()
	{
		PlayerGoalStore.WeeklyGoals.Goals.ForEach(goal =>
		{
			if (goal.Goal.Type != GOAL_TYPE_PLAY_TOURNAMENT_GAMES) return;
			
			goal.RecordPendingProgress(GOAL_TYPE_PLAY_TOURNAMENT_GAMES, 1);
		});
	}

	private static void LogGoalEnded(PlayerGoal goal)
	{
		// Both daily and weekly goals are logged with the daily group's stage reference. Ended
		// goals report their achieved Progress, while received goals report ProgressRequirement.
		JeopardyLogger.GoalEnd(goal.Goal.LoggingReference(), goal.Goal.StartDateString(), goal.Progress, PlayerGoalStore.DailyGoals.StageReference);
	}

	private static void LogGoalReceived(PlayerGoal goal)
	{
		JeopardyLogger.GoalReceive(goal.Goal.LoggingReference(), goal.Goal.StartDateString(), goal.ProgressRequirement, PlayerGoalStore.DailyGoals.StageReference);
	}
}
