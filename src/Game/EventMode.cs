/*
 * Event-game mode. It supplies the stage's question values and power-ups, a varied category
 * fetcher, a bet-tier event charger and the default AI. It turns off shuffle, incentivized ads,
 * challenges, replay and win streaks, and wires subscribers for event points, rewards, stats,
 * leaderboard, goals and logging. Rewards, the logger and the event points tracker are created
 * lazily and kept, while most other properties build a new object on each read. AddSubscribers has
 * to run before the game ends, because its read of EventPoints snapshots the pre-game totals.
 */
using Game;
using Model;
using System.Collections.Generic;
using Utilities;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;

namespace Game
{
	public class EventMode : IMode
	{
		readonly Stage stage;

		readonly Stage lastUnlockedStage;
		
		readonly EventData eventData;

		readonly Event evt;

		readonly User user;

		Rewards rewards;

		EventPoints eventPoints;

		int previousLastTierClaimed;

		int	previousTotalEventPoints;

		EventLogger logger;
		
		public EventMode(Event evt, User user, Stage stage, Stage lastUnlockedStage, EventData eventData)
		{
			this.evt = evt;
			this.user = user;
			this.lastUnlockedStage = lastUnlockedStage;
			this.stage = stage;
			this.eventData = eventData;
		}

		/// <summary>
		/// Built once, on the first read. The same instance goes to the logger, the reward granter,
		/// the leaderboard, stats and goal updaters, and the theme, so all of them see one set of
		/// amounts.
		/// </summary>
		public Rewards Rewards
		{
			get
			{
				if (this.rewards == null) {
					EventRewardAmounts eventRewardAmounts = new EventRewardAmounts(eventData.BetTier, stage, lastUnlockedStage);
					this.rewards = new Rewards(user, stage, eventRewardAmounts);
				}
				
				return rewards;
			}
		}
		
		public bool ShuffleActive
		{
			get
			{
				return false;
			}
		}

		public bool IncentivizedAds
		{
			get
			{
				return false;
			}
		}

		public bool SendChallengeOnGameEnd
		{
			get
			{
				return false;
			}
		}

		public IGameCategoryFetcher CategoryFetcher
		{
			get
			{
				return new VariedCategoryFetcher(this.stage);
			}
		}

		public IGamePlayerSorter PlayerSorter
		{
			get
			{
				return new PlayerSorter(true);
			}
		}

		public IGameCharger Charger
		{
			get
			{
				return new EventGameCharger(stage, eventData.BetTier, user.Level);
			}
		}

		public List<PowerUp> PowerUps
		{
			get
			{
				return PowerUpStore.Get(stage);
			}
		}

		public int[] JeopardyQuestionValues
		{
			get
			{
				return this.stage.QuestionValues;
			}
		}

		public int[] DoubleJeopardyQuestionValues
		{
			get
			{
				return this.stage.DoubleQuestionValues;
			}
		}

		public ILogger Logger
		{
			get
			{
				if (this.logger == null) {
					logger = new EventLogger(this.evt, this.stage, this.Rewards, this.eventData);
				}

				return this.logger;
			}
		}

		public IResultsMessageMaker ResultsMessageMaker
		{
			get
			{
				return new RankfulMessageMaker();
			}
		}

		public IForfeitConsequences ForfeitConsequences
		{
			get
			{
				return new DefaultForfeitConsequences();
			}
		}

		public int MinLevelToShowAds
		{
			get
			{
				return SettingsStore.GetInt("min_level_to_show_interstitial_ads");
			}
		}

		public bool Replayable
		{
			get
			{
				return false;
			}
		}

		public IWinStreakLogic WinStreaks
		{
			get
			{
				return new NoWinStreakLogic();
			}
		}
		
		EventPoints EventPoints
		{
			get
			{
				// The first read captures the stored point total and last claimed tier before
				// GrantPointsAndGiveRewards changes them at game end. AugmentFinalResultsData
				// reports these as the previous values.
				if (eventPoints == null) {
					eventPoints = new EventPoints(eventData.Reference, eventData.BetTier, stage.PackReference);
					previousTotalEventPoints = eventPoints.TotalPointsWon;
					previousLastTierClaimed = eventPoints.LastTierClaimed;
				}
				return eventPoints;
			}
		}
		
		public string GetResultsSoundEvent(bool playerWon)
		{
			return playerWon ? "resultsWin" : "resultsLose";
		}
		
		public IAIStrategy GetAIStrategy(List<GamePlayer> players)
		{
			return new DefaultAIStrategy(stage, user, players);
		}

		public void AddSubscribers(Logic model)
		{
			// Reads the logger field directly, so this updater gets null unless Logger was read
			// earlier. EventPointUpdater then skips its own logging calls.
			model.AddSubscriber(new EventPointUpdater(user, logger, EventPoints));
			model.AddSubscriber(new SubjectStatsUpdater());
			model.AddSubscriber(new BestScoreUpdater());
			model.AddSubscriber(new RewardGranter(Rewards));
			model.AddSubscriber(new EventLeaderboardUpdater(stage, Rewards, EventPoints, user));
			model.AddSubscriber(new StageStatsUpdater(stage, Rewards, this.Charger.NonZeroCost));

			// The goal updater is added only when at least one daily or weekly goal exists.
			bool hasGoals = PlayerGoalStore.DailyGoals.Goals.Count > 0 ||
				PlayerGoalStore.WeeklyGoals.Goals.Count > 0;
			if (hasGoals) {
				model.AddSubscriber(new CurrentGoalUpdater(user, Rewards, false));
			}
			
			model.AddSubscriber(Logger);
		}

		public FinalResultsDataBuilder AugmentFinalResultsData(FinalResultsDataBuilder builder)
		{
			// A stage whose currency type is the "use_highest_unlocked_stage" marker takes the
			// last unlocked stage's type, and the win amount is totalled for that resolved type.
			string lastUnlockedStageRewardCurrencyType = (stage.RewardCurrencyType == "use_highest_unlocked_stage")
				? lastUnlockedStage.RewardCurrencyType
				: stage.RewardCurrencyType;
			
			return builder
				.XPWon(Rewards.XPForGame)
					.CollectiblesGranted(Rewards.CollectiblesGranted.GetQuantityByCollectible())
					.EventReference(EventPoints.EventReference)
					.EventPreviousTotalPoints(previousTotalEventPoints)
					.EventPointsWon(EventPoints.MultipliedPoints)
					.EventPreviousLastTierClaimed(previousLastTierClaimed)
					.EventRewardsGranted(EventPoints.RewardsGranted)
					.WinRewardCurrencyType(lastUnlockedStageRewardCurrencyType)
					.WinRewardCurrencyAmount(Rewards.TotalCurrencyGranted(lastUnlockedStageRewardCurrencyType));
			
		}

		public IGameTheme CreateTheme()
		{
			return new EventGameTheme(stage, Rewards);
		}
		
		public void BackToLobbyFromFinalResults()
		{
			var highestUnlockedStage = StageStore.LastUnlockedStage(Valrovan.Instance.User.Level, false);
			// The event room modal is queued only while the stage is still an active event stage
			// and the user's highest unlocked stage is still the one given at construction.
			// Unlocking a new stage during the game therefore suppresses it.
			if (stage.IsActiveEventStage && highestUnlockedStage == lastUnlockedStage)
			{
				ActionStore.Queue("lobby", ActionType.ShowEventRoomModal, LobbyController.ACTION_PRIORITY_SHOW_EVENT_ROOM, stage);
			}
		}
	}
}
