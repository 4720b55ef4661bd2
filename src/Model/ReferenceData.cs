/*
 * Carries one reference-data payload parsed from JSON: a version number, an optional iteration and
 * one array per kind of definition. These include items, levels, power-ups, purchases, stages,
 * translations, goals, tournaments and offers. It only holds data; each field is filled from the
 * JSON key named by its JsonAlias.
 */
using RaltaRa.LitJson;
using Newtonsoft.Json;

namespace Model
{
    /// <summary>
    /// Data transfer object used for communicating reference data. Used to create model
    /// objects from ReferenceData where functionality is required.
    /// </summary>
    public class ReferenceData
    {
        [JsonAlias("reference_data_version", false)]
        public readonly int ReferenceDataVersion;

        /// <summary>
        /// Nullable, unlike the version, so it can represent a payload with no iteration.
        /// </summary>
        [JsonAlias("reference_data_iteration", false)]
        public readonly int? ReferenceDataIteration;

        [JsonAlias("achievements", false)]
        public readonly Achievement[] Achievements;

        [JsonAlias("collectibles", false)]
        public readonly Collectible[] Collectibles;

        [JsonAlias("collectible_abilities", false)]
        public readonly CollectibleAbility[] CollectibleAbilities;

        [JsonAlias("invite_rewards", false)]
        public readonly InviteReward[] InviteRewards;

        [JsonAlias("items", false)]
        public readonly Item[] Items;

        /// <summary>
        /// PlayerLevel implements IComparable by level number, so this array can be sorted with
        /// Array.Sort.
        /// </summary>
        [JsonAlias("levels", false)]
        public readonly PlayerLevel[] Levels;

        [JsonAlias("powerups", false)]
        public readonly PowerUp[] PowerUps;

        /// <summary>
        /// Bonus definitions arrive apart from the power-ups; PowerUpBonus parses its power-up and
        /// bonus type references into enums as they are set.
        /// </summary>
        [JsonAlias("powerup_bonuses", false)]
        public readonly PowerUpBonus[] PowerUpBonuses;

        [JsonAlias("purchases", false)]
        public readonly Purchase[] Purchases;

        /// <summary>
        /// Outputs come as a flat list, each naming its purchase through PurchaseReference, rather
        /// than nested inside Purchases.
        /// </summary>
        [JsonAlias("purchase_outputs", false)]
        public readonly PurchaseOutput[] PurchaseOutputs;

        [JsonAlias("settings", false)]
        public readonly Setting[] Settings;

        [JsonAlias("stages", false)]
        public readonly Stage[] Stages;

        [JsonAlias("collectible_tiers", false)]
        public readonly CollectibleTier[] CollectibleTiers;

        [JsonAlias("translations", false)]
        public readonly Translation[] Translations;

        /// <summary>
        /// The only entry that is not an array: a map from strings to strings.
        /// </summary>
        [JsonAlias("ab_tests", false)]
        public readonly System.Collections.Generic.Dictionary<string, string> ABTestChoices;

        [JsonAlias("win_streaks", false)]
        public readonly WinStreak[] WinStreaks;

        [JsonAlias("goals", false)]
        public readonly Goal[] Goals;

        [JsonAlias("event_rewards", false)]
        public readonly EventReward[] EventRewards;

        [JsonAlias("rewards", false)]
        public readonly Reward[] Rewards;

        [JsonAlias("tournaments", false)]
        public readonly Tournament[] Tournaments;

        [JsonAlias("tournament_buckets", false)]
        public readonly TournamentBucket[] TournamentBuckets;

        [JsonAlias("stage_leaderboard_rewards", false)]
        public readonly StageLeaderboardReward[] StageLeaderboardRewards;

        [JsonAlias("reward_tiers", false)]
        public readonly RewardTier[] RewardTiers;

        [JsonAlias("offers", false)]
        public readonly Offer[] Offers;

        [JsonAlias("offer_groups", false)]
        public readonly OfferGroup[] OfferGroups;

        [JsonAlias("offer_criteria", false)]
        public readonly OfferCriteria[] OfferCriteria;

        public ReferenceData() { }
    }
}
