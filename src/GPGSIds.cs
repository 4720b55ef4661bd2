/// <summary>
/// Constant identifier strings for twenty-nine achievements and one leaderboard, each reached
/// through a readable field name. Because every field is const, its value is copied into each
/// referencing assembly at compile time, so changing a value means rebuilding the code that uses
/// it.
/// </summary>
public static class GPGSIds {

	/// <summary>
	/// Ten road-to entries name cities; they are spread through the list rather than grouped, so
	/// search by name rather than by position.
	/// </summary>
	public const string achievement_road_to_rio = "YOUR_ACHIEVEMENT_ID_ROAD_TO_RIO";
	public const string achievement_road_to_london = "YOUR_ACHIEVEMENT_ID_ROAD_TO_LONDON";
	/// <summary>
	/// Collectible gatherer tiers run from 1 to 13, with tiers 10 to 13 listed before tier 1; field
	/// order carries no meaning.
	/// </summary>
	public const string achievement_collectible_gatherer__tier_10 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_10";
	public const string achievement_collectible_gatherer__tier_11 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_11";
	public const string achievement_collectible_gatherer__tier_12 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_12";
	public const string achievement_collectible_gatherer__tier_13 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_13";
	public const string achievement_equip_a_collectible = "YOUR_ACHIEVEMENT_ID_EQUIP_A_COLLECTIBLE";
	public const string achievement_jd_collector = "YOUR_ACHIEVEMENT_ID_JD_COLLECTOR";
	public const string achievement_merge_collectible = "YOUR_ACHIEVEMENT_ID_MERGE_COLLECTIBLE";
	public const string achievement_road_to_paris = "YOUR_ACHIEVEMENT_ID_ROAD_TO_PARIS";
	public const string achievement_road_to_sydney = "YOUR_ACHIEVEMENT_ID_ROAD_TO_SYDNEY";
	public const string achievement_road_to_rome = "YOUR_ACHIEVEMENT_ID_ROAD_TO_ROME";
	public const string achievement_first_win = "YOUR_ACHIEVEMENT_ID_FIRST_WIN";
	public const string achievement_road_to_athens = "YOUR_ACHIEVEMENT_ID_ROAD_TO_ATHENS";
	/// <summary>
	/// The double underscore before tier is part of every tier field name, so references must spell
	/// it exactly.
	/// </summary>
	public const string achievement_collectible_gatherer__tier_1 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_1";
	public const string achievement_collectible_gatherer__tier_2 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_2";
	public const string achievement_collectible_gatherer__tier_3 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_3";
	public const string achievement_collectible_gatherer__tier_4 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_4";
	public const string achievement_collectible_gatherer__tier_5 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_5";
	public const string achievement_collectible_gatherer__tier_6 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_6";
	public const string achievement_collectible_gatherer__tier_7 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_7";
	public const string achievement_collectible_gatherer__tier_8 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_8";
	public const string achievement_collectible_gatherer__tier_9 = "YOUR_ACHIEVEMENT_ID_COLLECTIBLE_GATHERER_TIER_9";
	public const string achievement_road_to_cairo = "YOUR_ACHIEVEMENT_ID_ROAD_TO_CAIRO";
	public const string achievement_road_to_beijing = "YOUR_ACHIEVEMENT_ID_ROAD_TO_BEIJING";
	/// <summary>
	/// Besides the tiers and cities there are six one-off achievements, such as first win and using
	/// a power-up.
	/// </summary>
	public const string achievement_use_a_powerup = "YOUR_ACHIEVEMENT_ID_USE_A_POWERUP";
	public const string achievement_full_set_bonus = "YOUR_ACHIEVEMENT_ID_FULL_SET_BONUS";
	public const string achievement_road_to_tokyo = "YOUR_ACHIEVEMENT_ID_ROAD_TO_TOKYO";
	public const string achievement_road_to_toronto = "YOUR_ACHIEVEMENT_ID_ROAD_TO_TORONTO";

	/// <summary>
	/// The sole leaderboard identifier, named with a leaderboard prefix instead of achievement.
	/// </summary>
	public const string leaderboard_all_time_jd = "YOUR_LEADERBOARD_ID_ALL_TIME_JD";
}
