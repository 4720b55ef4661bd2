/*
 * Decides at the end of a game whether to ask for a review and records the player's answers.
 * Thresholds come from SettingsStore; responses, last response time and show count live in
 * UserDataStore. Every trigger check first passes ShouldIgnoreTriggers, which blocks prompts once
 * the player has said yes or while fewer than MinTimeBetweenPrompts hours have passed since the
 * last response. PromptResponse and ResetAll write the state that gate reads.
 */
using System;
using Model;

public static class ReviewPromptManager
{
	private const string RESPONDED_YES_IOS = "review_prompt.has_responded_yes_ios";
	private const string RESPONDED_YES_ANDROID = "review_prompt.has_responded_yes_android";
	private const string RESPONDED_NO = "review_prompt.has_responded_no";
	private const string RESPONDED_IOS_VERSION = "review_prompt.last_response_ios_version";
	private const string RESPONDED_TIME = "review_prompt.last_response_time";
	private const string NUMBER_OF_TIMES_SHOWN = "review_prompt.number_of_times_shown";
	
	private const string MIN_TIME_BETWEEN_PROMPTS = "review_prompt.time_between_prompts_hours";
	private const string MIN_SCORE_TO_TRIGGER = "review_prompt.min_score_to_trigger";
	private const string MIN_STAGE_UNLOCK_TO_TRIGGER = "review_prompt.min_stage_unlock_to_trigger";
	private const string MIN_WIN_STREAK_TO_TRIGGER = "review_prompt.min_win_streak_to_trigger";
	private const string MIN_LEVEL_TO_TRIGGER_ON_HIGHSCORE = "review_prompt.min_level_to_trigger_on_highscore";

	public static int MinScoreToTrigger {
		get { return SettingsStore.GetInt(MIN_SCORE_TO_TRIGGER); }
	}

	public static string MinStageUnlockToTrigger {
		get { return SettingsStore.GetString(MIN_STAGE_UNLOCK_TO_TRIGGER); }
	}

	public static int MinWinStreakToTrigger {
		get { return SettingsStore.GetInt(MIN_WIN_STREAK_TO_TRIGGER); }
	}

	public static int MinLevelToTriggerOnHighScore {
		get { return SettingsStore.GetInt(MIN_LEVEL_TO_TRIGGER_ON_HIGHSCORE); }
	}

	public static int MinTimeBetweenPrompts {
		get { return SettingsStore.GetInt(MIN_TIME_BETWEEN_PROMPTS); }
	}

	public enum ShowPromptTrigger {
		None,
		LevelUnlock,
		WinStreak,
		HighScore,
		Achievement,
		Reward,
		LobbyButton
	}

	private static int NumberOfTimesShown {
		get { return UserDataStore.GetInt(NUMBER_OF_TIMES_SHOWN, 0); }
		set { UserDataStore.Set(NUMBER_OF_TIMES_SHOWN, value); }
	}

	private static bool HasRespondedYes {
		get { return UserDataStore.GetBool(RESPONDED_YES_ANDROID, false); }
		set { UserDataStore.Set(RESPONDED_YES_ANDROID, value); }
	}

	/// <summary>
	/// Stored but not read by ShouldIgnoreTriggers, so a no answer only delays the next prompt
	/// through the interval.
	/// </summary>
	private static bool HasRespondedNo {
		get { return UserDataStore.GetBool(RESPONDED_NO, false); }
		set { UserDataStore.Set(RESPONDED_NO, value); }
	}

	private static DateTime LastPromptTime {
		// With no stored time, or one stored under another culture, MinValue makes the interval
		// check pass.
		get { return UserDataStore.Exists(RESPONDED_TIME) ? ParseStoredTime(UserDataStore.GetString(RESPONDED_TIME)) : DateTime.MinValue; }
		set { UserDataStore.Set(RESPONDED_TIME, value.ToString()); }
	}

	private static DateTime ParseStoredTime(string stored)
	{
		DateTime parsed;
		return DateTime.TryParse(stored, out parsed) ? parsed : DateTime.MinValue;
	}

	public static ShowPromptTrigger ShouldShowPromptAtEndOfGame(User user, View.FinalResultsData data)
	{
		if(ShouldIgnoreTriggers()) return ShowPromptTrigger.None;

		var winStreak = data.CurrentWinStreak;
		var userLevel = user.Level;
		var playerWon = data.PlayerWon;
		var score = data.Score;
		var leveledUp = data.PlayerLevelUpData.HasValue;

		// Checked first: a score equal to or above the player's best, at a level strictly above
		// the configured minimum, wins over every other trigger.
		if(score >= user.BestScore && user.Level > MinLevelToTriggerOnHighScore) return ShowPromptTrigger.HighScore;
		return ShouldShowPromptAtEndOfGame(winStreak, userLevel, playerWon, score, leveledUp);
	}

	public static ShowPromptTrigger ShouldShowPromptAtEndOfGame(int winstreak, int userLevel, bool playerWon, int score, bool leveledUp)
	{
		if(ShouldIgnoreTriggers()) return ShowPromptTrigger.None;

		// Checks in order: win streak, then a won game at or above MinScoreToTrigger, then a
		// level-up onto a stage; the first match is returned.
		if(winstreak >= MinWinStreakToTrigger) return ShowPromptTrigger.WinStreak;
		if(playerWon && score >= MinScoreToTrigger) return ShowPromptTrigger.HighScore;
		// Only a level-up looks up a stage, and StageStore.Get on the configured stage runs only
		// when one is found; if that stage needs level 10 and the new stage needs 12, the result
		// is LevelUnlock.
		var levledUpAndAtAllowedStage = leveledUp ? StageStore.NonSpecialStageWithLevelRequirement(userLevel) : null;
		if(levledUpAndAtAllowedStage != null 
			&& levledUpAndAtAllowedStage.LevelRequirement >= StageStore.Get(MinStageUnlockToTrigger).LevelRequirement) 
		{
			return ShowPromptTrigger.LevelUnlock;
		}

		return ShowPromptTrigger.None;
	}

	public static bool ShouldIgnoreTriggers()
	{
		return HasRespondedYes || !EnoughTimeSinceLastPrompt();
	}

	public static void PromptResponse(bool respondedYes, bool respondedNo, DateTime dateTime)
	{
		HasRespondedYes = respondedYes;
		HasRespondedNo = respondedNo;
		LastPromptTime = dateTime;
	}

	public static int UpdateNumberOfTimesShown()
	{
		// Returns the count after incrementing, so the first call gives 1; ResetAll leaves this
		// count alone.
		return NumberOfTimesShown += 1;
	}

	public static void ResetAll()
	{
		HasRespondedYes = false;
		HasRespondedNo = false;
		LastPromptTime = DateTime.MinValue;
	}

	private static bool EnoughTimeSinceLastPrompt()
	{
		// Strictly later: with a 24-hour interval and a response at 09:00, prompts resume only
		// after 09:00 the next day; a MinValue time passes.
		return SystemTime.Now > LastPromptTime.AddHours(MinTimeBetweenPrompts);
	}
}
