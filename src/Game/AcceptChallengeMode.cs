/*
 * Configures a game played in response to a social challenge. The stage comes from the challenge's
 * stage reference, or the first non-special stage when that lookup returns null. Categories and AI
 * moves are both derived from the challenge datum. The mode has no rewards, a free charger, no win
 * streaks and no replay. AddSubscribers hooks the logic model so the game's end answers the
 * opponent's challenge and updates subject stats, best score, goals and logging.
 */
using System.Collections.Generic;
using Model;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;

namespace Game {
    public class AcceptChallengeMode : IMode {
        private readonly SocialChallengeData data;
        private readonly ChallengeDatum challengeDatum;
        private readonly Stage stage;
        private SocialChallengeLogger logger;
        private User user;

        public AcceptChallengeMode(SocialChallengeData data, User user) {
            this.user = user;
            this.data = data;
            challengeDatum = data.ChallengeDatum;
            // Try to get the stage with the reference from the challenge
            stage = StageStore.Get(challengeDatum.StageReference) ?? StageStore.FirstNonSpecialStage();
        }

        public Rewards Rewards => null;

        public bool ShuffleActive => true;
        public bool IncentivizedAds => true;
        public bool SendChallengeOnGameEnd => false;

        /// <summary>
        /// Each access to these three properties builds a new instance, so callers should not
        /// expect to get the same object twice.
        /// </summary>
        public IGameCategoryFetcher CategoryFetcher => new ChallengeModeCategoryFetcher(challengeDatum);
        public IGamePlayerSorter PlayerSorter => new PlayerSorter(false);
        public IGameCharger Charger => new FreeGameCharger();

        /// <summary>
        /// The predicate passed here selects power-up types whose AffectsRewards flag is set.
        /// </summary>
        public List<PowerUp> PowerUps => PowerUpStore.Get(stage, type => PowerUpStore.GetPowerUpByType(type).AffectsRewards);
        public int[] JeopardyQuestionValues => stage.QuestionValues;
        public int[] DoubleJeopardyQuestionValues => stage.DoubleQuestionValues;

        /// <summary>
        /// Created on first access and cached, so the logger subscribed in AddSubscribers is the
        /// same instance any later caller of Logger receives.
        /// </summary>
        public ILogger Logger {
            get {
                if (logger == null) {
                    logger = new SocialChallengeLogger();
                }
                return logger;
            }
        }

        public IResultsMessageMaker ResultsMessageMaker => new RanklessMessageMaker();

        /// <summary>
        /// The forfeit answers the challenge from the same opponent id that ChallengeResponder uses
        /// on a normal finish.
        /// </summary>
        public IForfeitConsequences ForfeitConsequences => new AcceptChallengeForfeitConsequences(data.OpponentId);

        public int MinLevelToShowAds => 0;
        public bool Replayable => false;

        public IWinStreakLogic WinStreaks => new NoWinStreakLogic();

        /// <summary>
        /// Used to determine end of game fanfare
        /// </summary>
        public string GetResultsSoundEvent(bool playerWon) {
            return playerWon ? "challengeWin" : "resultsLose";
        }

        public IAIStrategy GetAIStrategy(List<GamePlayer> players) {
            // A new strategy is built for each call, from the challenge datum and the given player
            // list.
            return new ChallengeRespondAIStrategy(challengeDatum, players);
        }

        public FinalResultsDataBuilder AugmentFinalResultsData(FinalResultsDataBuilder builder) {
            return builder;
        }

        public void AddSubscribers(Logic model) {
            model.AddSubscriber(new ChallengeResponder(data.OpponentId));
            model.AddSubscriber(new SubjectStatsUpdater());
            model.AddSubscriber(new BestScoreUpdater());
            // The goal updater is added only when at least one daily or weekly goal exists.
            if (PlayerGoalStore.DailyGoals.Goals.Count > 0 || PlayerGoalStore.WeeklyGoals.Goals.Count > 0) {
                model.AddSubscriber(new CurrentGoalUpdater(user));
            }
            model.AddSubscriber(Logger);
        }

        public IGameTheme CreateTheme() {
            // Rewards is always null in this mode, so the theme is built without rewards.
            return new BasicGameTheme(stage, Rewards);
        }

        public void BackToLobbyFromFinalResults() {
            // Queues the lobby to open the social challenges panel, so the player lands back where
            // challenges are listed.
            ActionStore.Queue("lobby", Utilities.ActionType.GoToPanel, LobbyController.ACTION_PRIORITY_SHOW_CHALLENGE_PANEL, LobbyPanelName.SocialChallenges);
        }
    }
}
