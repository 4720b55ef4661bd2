using System.Collections.Generic;
using Model;
using Utilities;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;

namespace Game
{
    /// <summary>
    /// A tournament game: played alone on the tournament's stage for the tournament's
    /// leaderboard. The entry is charged by TournamentGameCharger, every game counts as a match of
    /// the player's participation, XP and collectibles are scaled by the tournament's
    /// multipliers, and there are no win streaks, challenges or replays.
    /// </summary>
    public class TournamentMode : IMode
    {
        readonly User user;
        readonly Stage stage;
        readonly Tournament tournament;
        readonly PlayerTournamentParticipation participation;

        Rewards rewards;
        JourneyLogger logger;

        public TournamentMode(User user, Stage stage, Tournament tournament, PlayerTournamentParticipation participation)
        {
            this.user = user;
            this.tournament = tournament;
            this.participation = participation;
            this.stage = stage ?? StageStore.Get(tournament.Reference);
        }

        public Rewards Rewards
        {
            get
            {
                // One instance is shared by the granter, the logger and the results screen.
                if (rewards == null)
                    rewards = new Rewards(user, stage, new TournamentRewardAmounts(stage, tournament));
                return rewards;
            }
        }

        public IGameCategoryFetcher CategoryFetcher { get { return new VariedCategoryFetcher(stage); } }

        public IGamePlayerSorter PlayerSorter { get { return new PlayerSorter(true); } }

        public IGameCharger Charger { get { return new TournamentGameCharger(tournament, participation); } }

        public ILogger Logger
        {
            get
            {
                if (logger == null)
                    logger = new JourneyLogger(user, stage, Rewards, Parameters.LaunchLocations.Unspecified);
                return logger;
            }
        }

        /// <summary>
        /// The game has no opponents, so the host speaks of the score only.
        /// </summary>
        public IResultsMessageMaker ResultsMessageMaker { get { return new RanklessMessageMaker(); } }

        public IWinStreakLogic WinStreaks { get { return new NoWinStreakLogic(); } }

        public IForfeitConsequences ForfeitConsequences { get { return new DefaultForfeitConsequences(); } }

        public List<PowerUp> PowerUps { get { return PowerUpStore.Get(stage); } }

        /// <summary>
        /// Another entry goes through the tournament screen, which shows its price.
        /// </summary>
        public bool Replayable { get { return false; } }

        public bool ShuffleActive { get { return true; } }

        public bool IncentivizedAds { get { return true; } }

        public bool SendChallengeOnGameEnd { get { return false; } }

        public int MinLevelToShowAds { get { return SettingsStore.GetInt("min_level_to_show_interstitial_ads"); } }

        public int[] JeopardyQuestionValues { get { return stage.QuestionValues; } }

        public int[] DoubleJeopardyQuestionValues { get { return stage.DoubleQuestionValues; } }

        public string GetResultsSoundEvent(bool playerWon)
        {
            return playerWon ? "resultsWin" : "resultsLose";
        }

        public IAIStrategy GetAIStrategy(List<GamePlayer> players)
        {
            return new DefaultAIStrategy(stage, user, players);
        }

        public FinalResultsDataBuilder AugmentFinalResultsData(FinalResultsDataBuilder builder)
        {
            return builder
                .XPWon(Rewards.XPForGame)
                .CollectiblesGranted(Rewards.CollectiblesGranted.GetQuantityByCollectible())
                .WinRewardCurrencyType(stage.RewardCurrencyType)
                .WinRewardCurrencyAmount(Rewards.TotalCurrencyGranted(stage.RewardCurrencyType));
        }

        public void AddSubscribers(Logic model)
        {
            model.AddSubscriber(new TournamentScoreRecorder(tournament, participation));
            model.AddSubscriber(new RewardGranter(Rewards));
            model.AddSubscriber(new SubjectStatsUpdater());
            model.AddSubscriber(new BestScoreUpdater());
            model.AddSubscriber(new StageStatsUpdater(stage, Rewards, Charger.NonZeroCost));
            if (PlayerGoalStore.DailyGoals.Goals.Count > 0 || PlayerGoalStore.WeeklyGoals.Goals.Count > 0)
                model.AddSubscriber(new CurrentGoalUpdater(user, Rewards, false));
            // Last, so it logs each event after the updaters have handled it.
            model.AddSubscriber(Logger);
        }

        public void BackToLobbyFromFinalResults()
        {
            // The lobby reopens the tournament, where the new standing shows.
            if (tournament.Active)
                ActionStore.Queue("lobby", ActionType.ShowTournamentModal, 10, tournament);
        }

        public IGameTheme CreateTheme()
        {
            return new BasicGameTheme(stage, Rewards);
        }

        /// <summary>
        /// At the end of the game counts the match on the participation and posts the score to the
        /// tournament leaderboard of the player's bucket.
        /// </summary>
        private class TournamentScoreRecorder : DefaultModelSubscriber
        {
            private readonly Tournament tournament;
            private readonly PlayerTournamentParticipation participation;

            public TournamentScoreRecorder(Tournament tournament, PlayerTournamentParticipation participation)
            {
                this.tournament = tournament;
                this.participation = participation;
            }

            public override void EndGame(Logic model)
            {
                if (participation == null)
                {
                    return;
                }

                participation.AddMatchPlayed();

                var allParams = new List<LeaderboardAdjustScoreParams>
                {
                    new TournamentLeaderboardAdjustScoreParams(
                        tournament.Reference,
                        participation.TournamentBucketReference,
                        model.CurrentPlayer.Winnings,
                        participation.TournamentBucketNumber)
                };
                LeaderboardStore.AdjustScores(allParams, idList => { });
            }
        }

        /// <summary>
        /// The stage's own reward sizes, with XP and collectible drops scaled by the tournament.
        /// </summary>
        private class TournamentRewardAmounts : IRewardAmounts
        {
            private readonly JourneyRewardAmounts stageAmounts;
            private readonly Tournament tournament;

            public TournamentRewardAmounts(Stage stage, Tournament tournament)
            {
                stageAmounts = new JourneyRewardAmounts(stage);
                this.tournament = tournament;
            }

            public float RewardMultiplier() { return stageAmounts.RewardMultiplier(); }

            public bool DropsCollectibles() { return stageAmounts.DropsCollectibles(); }

            public int CollectibleLevel() { return stageAmounts.CollectibleLevel(); }

            public int CollectibleQuantity()
            {
                return (int)(stageAmounts.CollectibleQuantity() * tournament.CollectibleMultiplier);
            }

            public int SoftCurrencyQuantity(int playerRank, int playerScore)
            {
                return stageAmounts.SoftCurrencyQuantity(playerRank, playerScore);
            }

            public int HardCurrencyQuantity(int playerRank, int playerScore)
            {
                return stageAmounts.HardCurrencyQuantity(playerRank, playerScore);
            }

            public int XPQuantity()
            {
                return (int)(stageAmounts.XPQuantity() * tournament.XpMultiplier);
            }
        }
    }
}
