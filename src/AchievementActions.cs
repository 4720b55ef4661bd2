/// <summary>
/// Four string constants naming achievement actions, compiled into each caller as literals.
/// </summary>
public static class AchievementActions {

	public const string BIG_WIN_STREAK = "win_streak_high";
	public const string RESPIN_POWERUP_ACTION = "respin_powerup";
	public const string SHUFFLE_CATEGORIES = "shuffle_categories";
	public const string SHUFFLE_FINAL_JEOPARDY = "shuffle_final_jeopardy";

}
