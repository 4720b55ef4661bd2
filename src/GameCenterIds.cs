/// <summary>
/// Holds string identifiers for one global leaderboard and a set of achievements. Because they are
/// const, their values are built into any referencing code when it is compiled, so a referencing
/// assembly that is not rebuilt keeps the old value.
/// </summary>
public static class GameCenterIds
{
	public const string GlobalLeaderboardId = "jeopardy_global_leaderboard";

	/// <summary>
	/// The constant names mention cities, but the values use sequential stage suffixes from stg001
	/// to stg010. Code that uses these gets the value, not the name.
	/// </summary>
	public const string AchievementRoadToSydney = "stage_fact_seen_stg001";
	public const string AchievementRoadToToronto = "stage_fact_seen_stg002";
	public const string AchievementRoadToLondon = "stage_fact_seen_stg003";
	public const string AchievementRoadToBeijing = "stage_fact_seen_stg004";
	public const string AchievementRoadToParis = "stage_fact_seen_stg005";
	public const string AchievementRoadToCairo = "stage_fact_seen_stg006";
	public const string AchievementRoadToRome = "stage_fact_seen_stg007";
	public const string AchievementRoadToRio = "stage_fact_seen_stg008";
	public const string AchievementRoadToAthens = "stage_fact_seen_stg009";
	public const string AchievementRoadToTokyo = "stage_fact_seen_stg010";

	/// <summary>
	/// There are thirteen tier identifiers, and each value's numeric suffix matches the tier number
	/// in the constant's name.
	/// </summary>
	public const string AchievementCollectibleGathererTier1 = "collectible_gatherer_tier_1";
	public const string AchievementCollectibleGathererTier2 = "collectible_gatherer_tier_2";
	public const string AchievementCollectibleGathererTier3 = "collectible_gatherer_tier_3";
	public const string AchievementCollectibleGathererTier4 = "collectible_gatherer_tier_4";
	public const string AchievementCollectibleGathererTier5 = "collectible_gatherer_tier_5";
	public const string AchievementCollectibleGathererTier6 = "collectible_gatherer_tier_6";
	public const string AchievementCollectibleGathererTier7 = "collectible_gatherer_tier_7";
	public const string AchievementCollectibleGathererTier8 = "collectible_gatherer_tier_8";
	public const string AchievementCollectibleGathererTier9 = "collectible_gatherer_tier_9";
	public const string AchievementCollectibleGathererTier10 = "collectible_gatherer_tier_10";
	public const string AchievementCollectibleGathererTier11 = "collectible_gatherer_tier_11";
	public const string AchievementCollectibleGathererTier12 = "collectible_gatherer_tier_12";
	public const string AchievementCollectibleGathererTier13 = "collectible_gatherer_tier_13";

	/// <summary>
	/// The name and the value are worded differently, and only the value string is used as the
	/// identifier.
	/// </summary>
	public const string AchievementJdCollector = "money_pot_first_claim";

	public const string AchievementEquipACollectible = "collectible_first_equip";
	public const string AchievementMergeCollectible = "collectible_first_merge";

	/// <summary>
	/// These identifiers are named for first-time events: a first win, a first power-up use, and
	/// receiving a full set bonus.
	/// </summary>
	public const string AchievementFirstWin = "game_first_win";
	public const string AchievementUseAPowerup = "powerups_first_use";
	public const string AchievementFullSetBonus = "full_set_bonus_receive";
}
