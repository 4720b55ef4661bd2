using System.Collections.Generic;
using Model;

namespace View
{
    /// <summary>
    /// Everything the end-of-game screen shows about the match just played. Built by
    /// FinalResultsDataBuilder; the game controller sets the common part and the game mode adds its
    /// own (rewards, win streak, challenge, event points).
    /// </summary>
    public class FinalResultsData
    {
        public FinalResultsData()
        {
            PlayersSortedByWinnings = new List<GamePlayer>();
            WinStreakRewards = new List<Reward>();
            CollectiblesGranted = new Dictionary<PlayerCollectible, int>();
            EventRewardsGranted = new Dictionary<int, Game.GrantedEventReward>();
        }

        public GamePlayer Player { get; internal set; }
        public Game.Logic.RoundType RoundTypeEndedAt { get; internal set; }
        public bool PlayerWon { get; internal set; }
        public List<GamePlayer> PlayersSortedByWinnings { get; internal set; }
        public Model.Stage Stage { get; internal set; }
        public LevelUpData? PlayerLevelUpData { get; internal set; }
        public int CurrentWinStreak { get; internal set; }
        public bool EligibleForWinStreak { get; internal set; }
        public bool CanSaveWinStreak { get; internal set; }
        public int InitialCollectibleTier { get; internal set; }
        public Game.IResultsMessageMaker ResultsMessageMaker { get; internal set; }
        public string ResultSoundEvent { get; internal set; }

        public List<Reward> WinStreakRewards { get; internal set; }
        public int? XPWon { get; internal set; }
        public Dictionary<PlayerCollectible, int> CollectiblesGranted { get; internal set; }
        public int PreviousWinStreak { get; internal set; }
        public ChallengeDatum ChallengeDatumToSend { get; internal set; }
        public FinalResultsChallengePromptType ChallengePromptType { get; internal set; }
        public int UpdatedMasteryTier { get; internal set; }
        public string WinRewardCurrencyType { get; internal set; }
        public long? WinRewardCurrencyAmount { get; internal set; }

        public string EventReference { get; internal set; }
        public int EventPreviousTotalPoints { get; internal set; }
        public int EventPointsWon { get; internal set; }
        public int EventPreviousLastTierClaimed { get; internal set; }
        public Dictionary<int, Game.GrantedEventReward> EventRewardsGranted { get; internal set; }

        public int EventCurrentTotalPoints
        {
            get { return EventPreviousTotalPoints + EventPointsWon; }
        }

        /// <summary>
        /// The local player's final score.
        /// </summary>
        public int Score
        {
            get { return Player == null ? 0 : Player.Winnings; }
        }

        /// <summary>
        /// One-based place of the local player among the sorted players; 1 when it is not listed.
        /// </summary>
        public int PlayerRank
        {
            get
            {
                int index = PlayersSortedByWinnings == null ? -1 : PlayersSortedByWinnings.IndexOf(Player);
                return index < 0 ? 1 : index + 1;
            }
        }

        /// <summary>
        /// True when the mode granted rewards for the game (XP or currency); a mode that adds none,
        /// such as answering a friend's challenge, shows no rewards overview.
        /// </summary>
        public bool GotRewards
        {
            get { return XPWon.HasValue || WinRewardCurrencyAmount.HasValue; }
        }
    }
}
