namespace Model
{
    /// <summary>
    /// Names for the range types of RewardTier.TierRangeType. Global tiers are the rank tiers
    /// (a Min..Max rank range); the other tiers are percentages of the board.
    /// </summary>
    public static class RewardTierRangeType
    {
        public const RewardTier.TierRangeType GLOBAL = RewardTier.TierRangeType.Rank;
    }
}
