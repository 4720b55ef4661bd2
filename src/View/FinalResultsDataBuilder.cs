/*
 * Stages every field of a FinalResultsData in a private instance whose constructor already fills
 * the four collections with empty ones. Each chaining setter writes one field, and the collection
 * setters turn null into a new empty collection, so built data never has a null list or
 * dictionary. Build copies the field values over and shares the collections by reference. XPWon
 * and WinRewardCurrencyAmount stay null until their setters run, and that is what decides the
 * built data's GotRewards.
 */
using System.Collections.Generic;
using Model;

namespace View
{
    /// <summary>
    /// Fluent builder of FinalResultsData. Build makes a new object from the values set so far each
    /// time, so it can be called early to read a value and again at the end.
    /// </summary>
    public class FinalResultsDataBuilder
    {
        /// <summary>
        /// Created with empty collections, so a Build before any collection setter still yields
        /// empty collections, not null ones.
        /// </summary>
        private readonly FinalResultsData values = new FinalResultsData();

        public FinalResultsDataBuilder()
        {
        }

        /// <summary>
        /// The player drives Score and PlayerRank in the built data; left null, Score reads 0 and
        /// PlayerRank reads 1.
        /// </summary>
        public FinalResultsDataBuilder Player(GamePlayer player)
        {
            values.Player = player;
            return this;
        }

        public FinalResultsDataBuilder RoundTypeEndedAt(Game.Logic.RoundType roundType)
        {
            values.RoundTypeEndedAt = roundType;
            return this;
        }

        public FinalResultsDataBuilder PlayerWon(bool playerWon)
        {
            values.PlayerWon = playerWon;
            return this;
        }

        /// <summary>
        /// Order matters: PlayerRank is the player's index in this list plus one, e.g. index 2
        /// gives rank 3, and a player missing from the list ranks 1.
        /// </summary>
        public FinalResultsDataBuilder PlayersSortedByWinnings(List<GamePlayer> players)
        {
            values.PlayersSortedByWinnings = players ?? new List<GamePlayer>();
            return this;
        }

        public FinalResultsDataBuilder Stage(Model.Stage stage)
        {
            values.Stage = stage;
            return this;
        }

        /// <summary>
        /// Takes a nullable value, so passing null clears any level-up data set before.
        /// </summary>
        public FinalResultsDataBuilder PlayerLevelUpData(LevelUpData? levelUpData)
        {
            values.PlayerLevelUpData = levelUpData;
            return this;
        }

        public FinalResultsDataBuilder CurrentWinStreak(int winStreak)
        {
            values.CurrentWinStreak = winStreak;
            return this;
        }

        /// <summary>
        /// Sets FinalResultsData.EligibleForWinStreak.
        /// </summary>
        public FinalResultsDataBuilder EligibleForWinstreak(bool eligible)
        {
            values.EligibleForWinStreak = eligible;
            return this;
        }

        public FinalResultsDataBuilder CanSaveWinStreak(bool canSave)
        {
            values.CanSaveWinStreak = canSave;
            return this;
        }

        public FinalResultsDataBuilder InitialCollectibleTier(int tier)
        {
            values.InitialCollectibleTier = tier;
            return this;
        }

        public FinalResultsDataBuilder ResultsMessageMaker(Game.IResultsMessageMaker messageMaker)
        {
            values.ResultsMessageMaker = messageMaker;
            return this;
        }

        public FinalResultsDataBuilder ResultSoundEvent(string soundEvent)
        {
            values.ResultSoundEvent = soundEvent;
            return this;
        }

        public FinalResultsDataBuilder WinStreakRewards(List<Reward> rewards)
        {
            values.WinStreakRewards = rewards ?? new List<Reward>();
            return this;
        }

        /// <summary>
        /// Wraps xp in the nullable XPWon; even 0 counts as set, so XPWon(0) still makes GotRewards
        /// true.
        /// </summary>
        public FinalResultsDataBuilder XPWon(int xp)
        {
            values.XPWon = xp;
            return this;
        }

        public FinalResultsDataBuilder CollectiblesGranted(Dictionary<PlayerCollectible, int> collectibles)
        {
            values.CollectiblesGranted = collectibles ?? new Dictionary<PlayerCollectible, int>();
            return this;
        }

        public FinalResultsDataBuilder PreviousWinStreak(int winStreak)
        {
            values.PreviousWinStreak = winStreak;
            return this;
        }

        public FinalResultsDataBuilder ChallengeDatumToSend(ChallengeDatum datum)
        {
            values.ChallengeDatumToSend = datum;
            return this;
        }

        public FinalResultsDataBuilder ChallengePromptType(FinalResultsChallengePromptType promptType)
        {
            values.ChallengePromptType = promptType;
            return this;
        }

        public FinalResultsDataBuilder UpdatedMasteryTier(int tier)
        {
            values.UpdatedMasteryTier = tier;
            return this;
        }

        public FinalResultsDataBuilder WinRewardCurrencyType(string currencyType)
        {
            values.WinRewardCurrencyType = currencyType;
            return this;
        }

        /// <summary>
        /// Like XPWon, any amount including 0 marks currency as granted for GotRewards;
        /// WinRewardCurrencyType is set separately and may stay null.
        /// </summary>
        public FinalResultsDataBuilder WinRewardCurrencyAmount(long amount)
        {
            values.WinRewardCurrencyAmount = amount;
            return this;
        }

        public FinalResultsDataBuilder EventReference(string eventReference)
        {
            values.EventReference = eventReference;
            return this;
        }

        /// <summary>
        /// EventCurrentTotalPoints in the built data is this plus EventPointsWon, e.g. 120 previous
        /// and 30 won read as 150.
        /// </summary>
        public FinalResultsDataBuilder EventPreviousTotalPoints(int points)
        {
            values.EventPreviousTotalPoints = points;
            return this;
        }

        public FinalResultsDataBuilder EventPointsWon(int points)
        {
            // Adds to EventPreviousTotalPoints in EventCurrentTotalPoints; a negative value would
            // lower that total.
            values.EventPointsWon = points;
            return this;
        }

        public FinalResultsDataBuilder EventPreviousLastTierClaimed(int tier)
        {
            values.EventPreviousLastTierClaimed = tier;
            return this;
        }

        /// <summary>
        /// Keyed by int; a null map becomes empty, so the built data reports no event rewards
        /// instead of holding null.
        /// </summary>
        public FinalResultsDataBuilder EventRewardsGranted(Dictionary<int, Game.GrantedEventReward> rewards)
        {
            values.EventRewardsGranted = rewards ?? new Dictionary<int, Game.GrantedEventReward>();
            return this;
        }

        public FinalResultsData Build()
        {
            // The collections are shared by reference, so editing one after Build also changes it
            // in every object already built.
            return new FinalResultsData
            {
                Player = values.Player,
                RoundTypeEndedAt = values.RoundTypeEndedAt,
                PlayerWon = values.PlayerWon,
                PlayersSortedByWinnings = values.PlayersSortedByWinnings,
                Stage = values.Stage,
                PlayerLevelUpData = values.PlayerLevelUpData,
                CurrentWinStreak = values.CurrentWinStreak,
                EligibleForWinStreak = values.EligibleForWinStreak,
                CanSaveWinStreak = values.CanSaveWinStreak,
                InitialCollectibleTier = values.InitialCollectibleTier,
                ResultsMessageMaker = values.ResultsMessageMaker,
                ResultSoundEvent = values.ResultSoundEvent,
                WinStreakRewards = values.WinStreakRewards,
                XPWon = values.XPWon,
                CollectiblesGranted = values.CollectiblesGranted,
                PreviousWinStreak = values.PreviousWinStreak,
                ChallengeDatumToSend = values.ChallengeDatumToSend,
                ChallengePromptType = values.ChallengePromptType,
                UpdatedMasteryTier = values.UpdatedMasteryTier,
                WinRewardCurrencyType = values.WinRewardCurrencyType,
                WinRewardCurrencyAmount = values.WinRewardCurrencyAmount,
                EventReference = values.EventReference,
                EventPreviousTotalPoints = values.EventPreviousTotalPoints,
                EventPointsWon = values.EventPointsWon,
                EventPreviousLastTierClaimed = values.EventPreviousLastTierClaimed,
                EventRewardsGranted = values.EventRewardsGranted
            };
        }
    }
}
