/*
 * Configures a journey game on one stage. It supplies the game's question values, power-ups,
 * category fetcher, charger, AI strategy, theme and logger, and sets mode rules such as shuffle,
 * replay and forfeit handling. AddSubscribers must run before AugmentFinalResultsData, because it
 * creates the challenge recorder and win streak updater that the results step reads, and it
 * records the starting win streak. Rewards and Logger are created on first use and cached, so the
 * subscribers and the results builder share one Rewards instance. The mastery tier at construction
 * is kept to tell whether the game raised it.
 */
using System.Collections.Generic;
using Model;
using Utilities;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;

namespace Game
{
    public class JourneyMode : IMode
    {
        readonly User user;
        readonly Stage stage;
        readonly Stage lastUnlockedStage;
        readonly JourneyRewardAmounts rewardAmounts;
        readonly Parameters.LaunchLocations launchLocation;

        Rewards rewards;
        JourneyLogger logger;
        ChallengeDataRecorder recorder;
        /// <summary>
        /// Set in AddSubscribers after the user's streak info is refreshed; it stays 0 before that
        /// call or when the user is null.
        /// </summary>
        int initialWinStreak;
        int initialMasteryTier;

        WinStreakUpdater winStreakUpdater;

        public JourneyMode(User user, Stage stage, Stage lastUnlockedStage, Parameters.LaunchLocations launchLocation)
        {
            this.user = user;
            this.stage = stage;
            this.lastUnlockedStage = lastUnlockedStage;
            this.launchLocation = launchLocation;
            initialMasteryTier = stage.Stats.MasteryTierCompleted;
            rewardAmounts = new JourneyRewardAmounts(stage);
        }

        public Rewards Rewards
        {
            get
            {
                // Cached so the reward granter, stats updaters, leaderboard updater, logger and
                // results all read and grant against the same instance.
                if (rewards == null)
                    rewards = new Rewards(user, stage, rewardAmounts);
                return rewards;
            }
        }

        public bool ShuffleActive
        {
            get
            {
                // If the shuffle stage is not set, just default to showing it.
                // If the shuffle stage is set, only allow shuffle if we are at the shuffle stage or past it.
                var shuffleStage = StageStore.Get(SettingsStore.GetString("category_shuffle_unlock_stage"));               
                // Example: if the played stage needs level 5 and the shuffle stage needs level 8,
                // shuffle is hidden; a stage needing 8 or more shows it.
                var show = shuffleStage == null || stage.LevelRequirement >= shuffleStage.LevelRequirement;
                return show;
            }
        }

        public bool IncentivizedAds { get { return true; } }

        public bool SendChallengeOnGameEnd { get { return false; } }

        public IGameCategoryFetcher CategoryFetcher
        {
            get
            {
                // The first-time fetcher is used only when the tutorial-finished eligibility check
                // passes and the ftue_categories feature is on; otherwise categories are varied by
                // stage.
                if (AchievementHelper.EligibleForGameTutorialFinished() && Feature.Enabled("ftue_categories"))
                {
                    return new FirstTimeCategoryFetcher();
                }
                return new VariedCategoryFetcher(stage);
            }
        }

        public IGamePlayerSorter PlayerSorter
        {
            get { return new PlayerSorter(true); }
        }

        public IGameCharger Charger
        {
            get { return new JourneyGameCharger(stage); }
        }

        public List<PowerUp> PowerUps
        {
            get
            {
                // Give rigged powerups when the player hasn't played enough games.
                if (user.NumberOfGamesCompleted < SettingsStore.GetInt("number_of_games_to_rig_powerups"))
                {
                    return FTUEPowerUps.Get(user, stage);
                }
                return PowerUpStore.Get(stage);
            }
        }

        public int[] JeopardyQuestionValues
        {
            get { return stage.QuestionValues; }
        }

        public int[] DoubleJeopardyQuestionValues
        {
            get { return stage.DoubleQuestionValues; }
        }

        public ILogger Logger
        {
            get 
            {
                // The logger takes its stage and streak snapshots when first built, and later
                // reads reuse that same instance.
                if (logger == null)
                    logger = new JourneyLogger(user, stage, this.Rewards, launchLocation);
                return logger;
            }
        }

        public IResultsMessageMaker ResultsMessageMaker { get { return new RankfulMessageMaker(); } }

        public IForfeitConsequences ForfeitConsequences
        {
            get
            {
                // WinStreaks builds a new logic object on each access; its Enabled flag picks
                // which forfeit rule applies.
                if (WinStreaks.Enabled)
                {
                    return new Journey.WinStreakForfeitConsequences(user);
                }
                return new DefaultForfeitConsequences();
            }
        }

        public int MinLevelToShowAds { get { return SettingsStore.GetInt("min_level_to_show_interstitial_ads"); } }

        public bool Replayable { get { return Journey.Replay.Allowed(user, lastUnlockedStage); } }

        /// <summary>
        /// Reads initialWinStreak at access time, so a value read before AddSubscribers runs sees
        /// 0.
        /// </summary>
        public IWinStreakLogic WinStreaks { get { return new Journey.WinStreakLogic(user, stage, lastUnlockedStage, initialWinStreak); } }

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
            // Build is called here only to read the score for the prompt decision; the same
            // builder is then extended and returned.
            var promptType = GetChallengePromptType(builder.Build().Score);
            ChallengeDatum datum = null;
            if (promptType == FinalResultsChallengePromptType.SendChallenge)
            {
                datum = recorder.ChallengeDatum;
            }

            var masteryTierCompleted = stage.Stats.MasteryTierCompleted;
            // Reports the new tier only when it rose during this game, otherwise 0: an initial
            // tier of 2 that is now 3 gives 3, while an unchanged 2 gives 0.
            var masteryTierAfter = masteryTierCompleted > initialMasteryTier ? masteryTierCompleted : 0;

            return builder
                .WinStreakRewards(winStreakUpdater.GrantedRewards)
                .XPWon(Rewards.XPForGame)
                .CollectiblesGranted(Rewards.CollectiblesGranted.GetQuantityByCollectible())
                .PreviousWinStreak(initialWinStreak)
                .ChallengeDatumToSend(datum)
                .ChallengePromptType(promptType)
                .UpdatedMasteryTier(masteryTierAfter)
                .WinRewardCurrencyType(stage.RewardCurrencyType)
                .WinRewardCurrencyAmount(Rewards.TotalCurrencyGranted(stage.RewardCurrencyType));
        }

        public void AddSubscribers(Logic model)
        {
            // The recorder is created per game and captures the model's categories before it is
            // subscribed, so the challenge datum matches this board.
            recorder = new ChallengeDataRecorder();
            recorder.CaptureCategories(model.Categories);
            recorder.StageReference = stage.Reference;
            model.AddSubscriber(recorder);
            if (user != null)
            {
                // Streak info is refreshed before the starting streak is read, so the recorded
                // initial value includes any pending update.
                user.UpdateWinStreakInfoIfRequired();
                initialWinStreak = user.WinStreak;
            }
            winStreakUpdater = new WinStreakUpdater(stage, lastUnlockedStage);
            model.AddSubscriber(winStreakUpdater);
            model.AddSubscriber(new RewardGranter(Rewards));
            model.AddSubscriber(new SubjectStatsUpdater());
            model.AddSubscriber(new BestScoreUpdater());
            model.AddSubscriber(new DefaultLeaderboardUpdater(Rewards, user));
            // A fresh charger supplies the nonzero cost to the stage stats updater.
            model.AddSubscriber(new StageStatsUpdater(stage, Rewards, Charger.NonZeroCost));
            // Goal tracking is subscribed only when at least one daily or weekly goal exists.
            if (PlayerGoalStore.DailyGoals.Goals.Count > 0 || PlayerGoalStore.WeeklyGoals.Goals.Count > 0)
                model.AddSubscriber(new CurrentGoalUpdater(user, Rewards, WinStreaks.Enabled));
            model.AddSubscriber(Logger);
        }

        public IGameTheme CreateTheme()
        {
            return new BasicGameTheme(stage, Rewards);
        }

        public void BackToLobbyFromFinalResults()
        {
			// Only games launched from challenge mode queue a return to the social challenges
			// panel; other launches queue nothing.
			if (launchLocation == Parameters.LaunchLocations.ChallengeMode)
        		ActionStore.Queue("lobby", ActionType.GoToPanel, LobbyController.ACTION_PRIORITY_SHOW_CHALLENGE_PANEL, LobbyPanelName.SocialChallenges);
        }

        private FinalResultsChallengePromptType GetChallengePromptType(int score)
        {
            // A challenge prompt is offered only when solo challenge mode is off and Facebook auth
            // is fully authorized; in that case a score of 0 or below gives ScoreTooLow instead of
            // SendChallenge.
            if (Feature.Enabled("solo_challenge_mode") || FacebookHelper.GetAuthStatus() != FacebookAuthStatus.FullyAuthorized)
            {
                return FinalResultsChallengePromptType.None;
            }
            else if (score <= 0)
            {
                return FinalResultsChallengePromptType.ScoreTooLow;
            }
            else
            {
                return FinalResultsChallengePromptType.SendChallenge;
            }
        }
    }
}
