using System.Collections.Generic;
using Model;
using Utilities;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;

namespace Game
{
    /// <summary>
    /// A game played alone to challenge chosen friends: the recorded game is sent to the
    /// recipients when it ends. The stage sets only the cost and the rewards; the board is made of
    /// global categories, and only power-ups that do not change the score are offered, as for the
    /// friends who answer the challenge.
    /// </summary>
    public class SoloChallengeMode : IMode
    {
        readonly User user;
        readonly Stage lastUnlockedStage;
        readonly Stage stage;
        readonly Parameters.LaunchLocations launchLocation;
        readonly List<string> challengeRecipients;

        Rewards rewards;
        JourneyLogger logger;

        public SoloChallengeMode(User user, Stage lastUnlockedStage, Stage stage, Parameters.LaunchLocations launchLocation, List<string> challengeRecipients)
        {
            this.user = user;
            this.lastUnlockedStage = lastUnlockedStage;
            this.stage = stage ?? lastUnlockedStage;
            this.launchLocation = launchLocation;
            this.challengeRecipients = challengeRecipients;
        }

        public Rewards Rewards
        {
            get
            {
                if (rewards == null)
                    rewards = new Rewards(user, stage, new JourneyRewardAmounts(stage));
                return rewards;
            }
        }

        public IGameCategoryFetcher CategoryFetcher { get { return new GlobalCategoryFetcher(); } }

        public IGamePlayerSorter PlayerSorter { get { return new PlayerSorter(true); } }

        public IGameCharger Charger { get { return new JourneyGameCharger(stage); } }

        public ILogger Logger
        {
            get
            {
                if (logger == null)
                    logger = new JourneyLogger(user, stage, Rewards, launchLocation);
                return logger;
            }
        }

        /// <summary>
        /// The game has no opponents, so the host speaks of the score only.
        /// </summary>
        public IResultsMessageMaker ResultsMessageMaker { get { return new RanklessMessageMaker(); } }

        public IWinStreakLogic WinStreaks { get { return new NoWinStreakLogic(); } }

        public IForfeitConsequences ForfeitConsequences { get { return new DefaultForfeitConsequences(); } }

        public List<PowerUp> PowerUps
        {
            get { return PowerUpStore.Get(stage, type => PowerUpStore.GetPowerUpByType(type).AffectsRewards); }
        }

        public bool Replayable { get { return false; } }

        public bool ShuffleActive { get { return true; } }

        public bool IncentivizedAds { get { return true; } }

        /// <summary>
        /// The challenge goes out by itself at the end, so the sent notice needs no confirmation.
        /// </summary>
        public bool SendChallengeOnGameEnd { get { return true; } }

        public int MinLevelToShowAds { get { return SettingsStore.GetInt("min_level_to_show_interstitial_ads"); } }

        public int[] JeopardyQuestionValues { get { return stage.QuestionValues; } }

        public int[] DoubleJeopardyQuestionValues { get { return stage.DoubleQuestionValues; } }

        public string GetResultsSoundEvent(bool playerWon)
        {
            return playerWon ? "resultsWin" : "resultsLose";
        }

        public IAIStrategy GetAIStrategy(List<GamePlayer> players)
        {
            return new BlankAIStrategy();
        }

        public FinalResultsDataBuilder AugmentFinalResultsData(FinalResultsDataBuilder builder)
        {
            return builder
                .XPWon(Rewards.XPForGame)
                .CollectiblesGranted(Rewards.CollectiblesGranted.GetQuantityByCollectible())
                .ChallengePromptType(FinalResultsChallengePromptType.ChallengeSent)
                .WinRewardCurrencyType(stage.RewardCurrencyType)
                .WinRewardCurrencyAmount(Rewards.TotalCurrencyGranted(stage.RewardCurrencyType));
        }

        public void AddSubscribers(Logic model)
        {
            // The recorder keeps this game's board and moves and sends them to the recipients when
            // the game ends.
            var recorder = new ChallengeDataRecorder(challengeRecipients);
            recorder.CaptureCategories(model.Categories);
            recorder.StageReference = stage.Reference;
            model.AddSubscriber(recorder);
            model.AddSubscriber(new RewardGranter(Rewards));
            model.AddSubscriber(new SubjectStatsUpdater());
            model.AddSubscriber(new BestScoreUpdater());
            model.AddSubscriber(new DefaultLeaderboardUpdater(Rewards, user));
            if (PlayerGoalStore.DailyGoals.Goals.Count > 0 || PlayerGoalStore.WeeklyGoals.Goals.Count > 0)
                model.AddSubscriber(new CurrentGoalUpdater(user, Rewards, false));
            // Last, so it logs each event after the updaters have handled it.
            model.AddSubscriber(Logger);
        }

        public void BackToLobbyFromFinalResults()
        {
            ActionStore.Queue("lobby", ActionType.GoToPanel, LobbyController.ACTION_PRIORITY_SHOW_CHALLENGE_PANEL, LobbyPanelName.SocialChallenges);
        }

        public IGameTheme CreateTheme()
        {
            return new BasicGameTheme(stage, Rewards);
        }
    }
}
