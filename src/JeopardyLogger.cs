/*
 * Turns game, store, UI, ad, login and achievement activity into analytics records. Each public
 * static method builds a key/value payload and passes it to the nested JeopardyLog, which copies
 * every key into two analytics event objects and sends both on Dispatch unless Disabled is set.
 * Transaction is the shared shape for currency credits and debits, and many other methods route
 * through it. Static fields carry state between calls: gameId runs from StartGame until
 * LobbyScreenEnter, iapTransactionId and iapSourceSink link a purchase request to its result, and
 * adId links an ad's load or button event to its later events. The instance itself only logs
 * application open, resume and quit, and relays achievement progress.
 */
using UnityEngine;
using UnityEngine.Purchasing;

using System;
using System.Collections;
using System.Collections.Generic;
using Model;

using Parameters = Game.Parameters;
using Logic = Game.Logic;
using Rewards = Game.Rewards;
using EventData = Game.EventData;
using EventPoints = Game.EventPoints;
using CollectibleReward = Game.CollectibleReward;
using IAPManager = Utilities.IAPManager;
using AchievementHelper = Utilities.AchievementHelper;

/// <summary>
/// Almost every member is static, so callers can log without touching the instance. The singleton
/// instance is needed only for the Unity callbacks at the bottom: Start, OnApplicationFocus,
/// OnApplicationQuit and OnDestroy.
/// </summary>
public class JeopardyLogger : RaltaRa.SingletonMonoBehaviour<JeopardyLogger>
{

	/// <summary>
	/// Only OfferStarted uses this, to write an offer's expiry time as text: year first, then a
	/// 24-hour clock.
	/// </summary>
	private const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

	/// <summary>
	/// Set to a new GUID by StartGame and cleared by LobbyScreenEnter. Every in-game method reads
	/// it, so events logged between those two calls carry the current game's id. Before the first
	/// game, or after returning to the lobby, it is null and most payloads log a null game_id.
	/// RewardedAdButtonClick leaves the key out in that case instead.
	/// </summary>
	private static string gameId;
	/// <summary>
	/// Set by the store and mini store purchase-button clicks through SetIapSourceSink. Iap reads
	/// it and then clears it. IapFailure does not clear it, so after a failed purchase the value
	/// stays until the next click sets it or a purchase succeeds.
	/// </summary>
	private static string iapSourceSink;
	/// <summary>
	/// Set to a fresh GUID by IapRequest and cleared by both Iap and IapFailure. It gives the
	/// request, success and failure records of one purchase a shared id. If a purchase result
	/// arrives with no request before it, the id is null.
	/// </summary>
	private static string iapTransactionId;
	/// <summary>
	/// Passed unchanged to both event objects on every dispatch that isn't disabled. Null means no
	/// overrides.
	/// </summary>
	private static Dictionary<string, object> contextDataOverrides = null;

	/// <summary>
	/// Checked only inside Dispatch, at send time. Payloads are still built while disabled, and a
	/// log built while enabled is dropped if this is switched on before it is dispatched.
	/// </summary>
	public static bool Disabled { get; set; }

	public static void SetContextDataOverrides(Dictionary<string, object> overrides)
	{
		// Stores the caller's dictionary reference, not a copy. Changes the caller later makes to
		// that dictionary show up in every following dispatch until it is replaced or reset.
		contextDataOverrides = overrides;
	}

	public static void ResetContextDataOverrides()
	{
		SetContextDataOverrides(null);
	}

	/// <summary>
	/// Set to a new GUID by EndGameAdLoadStart and by RewardedAdButtonClick. Cleared by
	/// EndGameAdLoadFailed and EndGameAdDisappear. The load-complete, appear and rewarded-complete
	/// events read it, so they log null if they fire after a clear and before a new start.
	/// </summary>
	private static string adId = null;

	/// <summary>
	/// Starts a game's analytics. It makes the game id that later in-game calls attach, then sends
	/// game_start. If the store has leaderboard data, it also sends game_start_leaderboard_info. It
	/// must run before the round, clue and reward loggers for their records to carry this game's
	/// id.
	/// </summary>
	public static void StartGame(Logic model, StageStats stageStats, string stageReference, LeaderboardStoreHelper store, Parameters.LaunchLocations launchLocation = Parameters.LaunchLocations.Unspecified)
	{
		// Each call replaces the id, even if the previous game never reached EndGame. The id is
		// also written to PlayerPrefs under "game_id".
		gameId = Guid.NewGuid().ToString();
		PlayerPrefs.SetString("game_id", gameId);

		JeopardyLog log = new JeopardyLog("core_game", "game_start", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference }
		});

		// With null stats, the four stat keys are left out of the record entirely rather than
		// logged as zero.
		if (stageStats != null)
		{
			log.EventData("player_average_rtp", stageStats.AverageRtp);
			log.EventData("player_average_score", stageStats.AverageScore);
			log.EventData("player_win_rate", stageStats.WinRate);
			log.EventData("games_played", stageStats.GamesPlayed);
		}

		if (launchLocation != Parameters.LaunchLocations.Unspecified)
		{
			log.EventData("location", launchLocation.ToString().Underscore());
		}

		// Opponent keys are numbered by seat index plus one, not by opponent count. With the human
		// at index 0 and AIs at 1 and 2, the keys are opponent_2_score and opponent_3_score, and
		// there is no opponent_1_score. The value is the AI's Behaviour.Goal, not a current score.
		for (var i = 0; i < model.Players.Count; i++)
		{
			GamePlayer player = model.Players[i];
			if (player.AI)
			{
				log.EventData("opponent_" + (i + 1) + "_score", player.Behaviour.Goal);
			}
		}

		// game_start is sent before the leaderboard work, so it goes out whether or not a store or
		// leaderboard payload exists.
		log.Dispatch();

		// A null store, or a store with no data, skips the second event completely.
		var leaderboardPayload = store == null ? null : store.GetData();
		if (leaderboardPayload != null)
		{
			LeaderboardRewards rewards = store.GetRewards();

			LeaderboardEntry playerEntry = leaderboardPayload.PlayerEntry;
			// if player hasn't played yet don't use player entry for rank to avoid default 0 values in list
			int playerRank = playerEntry == null ? (leaderboardPayload.TopEntries.Count + 1) : playerEntry.Rank;

			// Walks the tiers in OrderedTiers order and keeps the last one seen before the first
			// rank-type tier whose Min is at or below playerRank's number. Example: with rank
			// tiers whose Min values are 1, 4 and 11 in that order and playerRank 7, the loop
			// passes 1 and 4 and stops at 11, so the Min-4 tier is kept. With playerRank 4, it
			// stops at the Min-4 tier and keeps the Min-1 tier. Tiers that aren't rank-type, or
			// have a null Min, never stop the loop.
			RewardTier lastUsedTier = null;
			foreach (RewardTier rewardTier in rewards.OrderedTiers())
			{
				if (rewardTier.RangeType == RewardTier.TierRangeType.Rank && rewardTier.Min != null && rewardTier.Min.GetValueOrDefault() >= playerRank)
				{
					break;
				}
				lastUsedTier = rewardTier;
			}

			// This is the fallback value for the "score" key: the player's own score, or 0 when
			// the player isn't on the board.
			long scoreToNextTier = playerEntry == null ? 0 : playerEntry.Score;

			// Stays null when the very first tier stops the loop. In that case the score remains
			// the player's own.
			if (lastUsedTier != null)
			{
				// Takes the score of the first top entry, in list order, whose rank fits the
				// chosen tier. If no entry fits, the fallback from above is kept.
				foreach (LeaderboardEntry entry in leaderboardPayload.TopEntries)
				{
					if (lastUsedTier.Fits(entry.Rank, 1))
					{
						scoreToNextTier = entry.Score;
						break;
					}
				}
			}

			// rank and player_score are logged as 0 for a player with no entry. The count-plus-one
			// rank used for the tier search is not logged.
			new JeopardyLog("core_game", "game_start_leaderboard_info", new Dictionary<string, object>()
			{
				{ "game_id", gameId },
				{ "stage_reference", stageReference },
				{ "leaderboard_type", leaderboardPayload.Leaderboard.LeaderboardType },
				{ "rank", playerEntry == null ? 0 : playerEntry.Rank },
				{ "player_score", playerEntry == null ? 0 : playerEntry.Score},
				{ "score", scoreToNextTier }
			}).Dispatch();
		}
	}

	/// <summary>
	/// Sends one transaction record for a claimed mailbox reward, with its shape chosen by message
	/// type. Any type not in the switch logs nothing. quantity defaults to 0 when the message lacks
	/// it, and is used by the leaderboard, soft-currency and IAP cases.
	/// </summary>
	public static void LogMailboxMessageRewardClaimed(MailboxMessage message)
	{
		int quantity = message.Data.SafeGetInt("quantity", 0);

		switch (message.MessageType)
		{
			case MailboxMessage.MessageTypes.LeaderboardReward:
				int leaderboardId = message.Data.SafeGetInt("leaderboard_id", -1);
				int rank = message.Data.SafeGetInt("final_rank", -1);
				string leaderboardType = message.Data.SafeGetString("leaderboard_type", string.Empty);
				string stageReference = message.Data.SafeGetString("stage_reference", null);
				// This initial value is overwritten in both branches below.
				string source = stageReference;

				string tournamentLoggingReference = message.Data.SafeGetString("tournament_logging_reference", null);
				// With no tournament reference, the source is the logging reference of the stage's
				// active event that finishes last. If there is no active event, it is the stage
				// reference. If that result is null or empty, leaderboardType is used. Example: no
				// active events and stage_reference "" gives source = leaderboardType.
				if (tournamentLoggingReference == null)
				{
					source = GetSourceForPotentialEventStage(stageReference);
					source = source == null || source.Equals(string.Empty) ? leaderboardType : source;
				}
				else
				{
					source = tournamentLoggingReference;
				}

				LeaderboardReward(leaderboardId, leaderboardType, source, message.Data.SafeGetString("reference", string.Empty), quantity, rank);
				break;
			case MailboxMessage.MessageTypes.SoftCurrencyPurchase:
				string softCurrencyPurchaseReference = message.Data.SafeGetString("purchase_reference", string.Empty);
				string softCurrencyItemReference = message.Data.SafeGetString("reference", string.Empty);
				Transaction("purchase", softCurrencyItemReference, quantity, softCurrencyPurchaseReference, true);
				break;
			case MailboxMessage.MessageTypes.Iap:
				string purchaseReference = message.Data.SafeGetString("iap_reference", string.Empty);
				string ltoReference = message.Data.SafeGetString("lto_reference", string.Empty);
				// The dollar cost is looked up in PurchaseStore by the IAP reference; it is not
				// read from the message.
				double dollarCost = PurchaseStore.Get(purchaseReference).DollarCost;

				// "reference" is read through the indexer, not SafeGetString, so no default value
				// applies to it.
				IapAmountClaim(message.Data["reference"].GetString(), quantity, purchaseReference, dollarCost, ltoReference);
				break;
			case MailboxMessage.MessageTypes.FbConnectReward:
				// The Facebook-connect reward takes its reference and quantity from CastData
				// rather than from the quantity read above, and logs "system" as its source.
				MailboxReward fbConnectReward = message.CastData<MailboxReward>();
				Transaction("fb_incent_reward_claim", fbConnectReward.Reference, fbConnectReward.Quantity, "system", true);
				break;
			case MailboxMessage.MessageTypes.FriendInviteReward:
				MailboxReward friendReward = message.CastData<MailboxReward>();
				// For a friend invite, the invite reward reference becomes the transaction's
				// source_sink.
				string invitationRewardReference = message.Data.SafeGetString("invite_reward_reference", string.Empty);
				Transaction("fb_reward_receive", friendReward.Reference, friendReward.Quantity, invitationRewardReference, true);
				break;

		}
	}

	/// <summary>
	/// Logs hard currency bought through the in-game mini store. The quantity and IAP reference are
	/// read only if their keys exist, and fall back to 0 and an empty string. Because the cost
	/// lookup uses that reference, a missing iap_reference means PurchaseStore.Get is called with
	/// "".
	/// </summary>
	public static void ImpulsePurchaseIapAmountClaim(Logic model, MailboxMessage message, ImpulsePurchaseModal.PurchaseContext context, string stageReference)
	{
		ICollection<string> keys = message.Data.Keys;
		int quantity = keys.Contains("quantity") ? (int)message.Data["quantity"].GetNatural() : 0;
		string purchaseReference = keys.Contains("iap_reference") ? message.Data["iap_reference"].GetString() : string.Empty;
		double dollarCost = PurchaseStore.Get(purchaseReference).DollarCost;


		var dict = new Dictionary<string, object> {
			{"game_id", gameId},
			{"iap_reference", purchaseReference},
			{"cash_spent", dollarCost},
			{"stage_reference", stageReference},
			{"location", context.ToString().Underscore()}
		};

		// The powerup-respin screen logs the fixed round name "Powerup_Screen" instead of the
		// model's round. The mini store UI events further down make the same choice.
		if (context == ImpulsePurchaseModal.PurchaseContext.PowerupRespin)
		{
			dict.Add("round_reference", "Powerup_Screen");
		}
		else
		{
			dict.Add("round_reference", model.CurrentRoundType.ToString());
		}

		Transaction("mini_store_iap_complete", "hard_currency", quantity, "mini_store", true, dict);
	}

	/// <summary>
	/// The stage reference is the source_sink, and the current game id is attached.
	/// </summary>
	public static void WinStreakRewardsGiven(Stage stage, string rewardReference, int rewardAmount)
	{
		var eventData = new Dictionary<string, object> { { "game_id", gameId } };
		Transaction("game_end_streak_reward", rewardReference, rewardAmount, stage.Reference, true, eventData);
	}

	/// <summary>
	/// The gameId parameter hides the static field of the same name. The value passed in becomes
	/// the source_sink, and the current static game id is not attached. Amounts of zero or less log
	/// nothing.
	/// </summary>
	public static void Refund(string item, int amount, string gameId)
	{
		if (amount <= 0)
		{
			return;
		}

		Transaction("crash_refund_receive", item, amount, gameId, true);
	}

	/// <summary>
	/// Logs the entry fee as a debit. Free games (amount zero or less) log nothing. location is
	/// added only when a launch location was specified.
	/// </summary>
	public static void JourneyGameCostCharged(GameCost cost, string stageReference, Parameters.LaunchLocations launchLocation)
	{
		if (cost.Amount <= 0)
		{
			return;
		}

		var data = new Dictionary<string, object>() { { "game_id", gameId } };

		if (launchLocation != Parameters.LaunchLocations.Unspecified)
		{
			data.Add("location", launchLocation.ToString().Underscore());
		}

		Transaction("game_start_soft_currency_spend", cost.ItemReference, cost.Amount, stageReference, false, data);
	}

	/// <summary>
	/// Unlike the journey version, this has no amount check, so a zero cost still produces a debit
	/// record. bet_type is the integer value of the bet tier's BetName enum, not its name.
	/// </summary>
	public static void EventGameCostCharged(GameCost cost, string stageReference, EventData gameEventData)
	{
		var data = new Dictionary<string, object>() { {"game_id", gameId}, {"bet_type", (int) gameEventData.BetTier.BetName} };
		Transaction("event_game_start_currency_spend", cost.ItemReference, cost.Amount, stageReference, false, data);
	}

	/// <summary>
	/// Uses the same event name as EventGameCostCharged. The records differ only in that this one
	/// has no bet_type key.
	/// </summary>
	public static void TournamentGameCostCharged(GameCost cost, string stageReference)
	{
		var data = new Dictionary<string, object>() { {"game_id", gameId} };
		Transaction("event_game_start_currency_spend", cost.ItemReference, cost.Amount, stageReference, false, data);
	}

	/// <summary>
	/// Round start carries total winnings for the player and each AI opponent, through AddScores.
	/// </summary>
	public static void StartRound(Logic model, string stageReference)
	{
		new JeopardyLog("core_game", "round_start", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference },
			{ "round_reference", model.CurrentRoundType.ToString() }
		}).AddScores(model, true).Dispatch();
	}

	/// <summary>
	/// amount_before_event is the event total minus this game's points, clamped at zero. Example:
	/// total 500 and this game 120 gives 380. Total 100 and this game 120 gives 0. After the points
	/// record, it sends one tier-reward claim per granted reward.
	/// </summary>
	public static void EventPointsGrantedAtEndOfGame(Logic model, EventPoints eventPoints, string stageReference)
	{
		long amountBeforeEvent = Math.Max(0, eventPoints.TotalPointsWon - eventPoints.PointsWonThisGame);

		var eventData = new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "player_won", model.PlayerWon() },
			{ "amount_before_event", amountBeforeEvent }
		};

		Transaction("game_end_reward", "event_pts", eventPoints.PointsWonThisGame, stageReference, true, eventData);

		var rewardGrants = eventPoints.RewardsGranted.Values;
		foreach (var rewardGranted in rewardGrants)
		{
			// event_reward_tier is the 1-based form of RewardTierIndex, so index 0 is logged as
			// tier 1.
			Transaction("event_tier_reward_claim", rewardGranted.ItemReference, rewardGranted.Quantity, stageReference, true, new Dictionary<string, object>()
				{
					{ "event_reward_tier", rewardGranted.RewardTierIndex + 1 },
					{ "points_earned", rewardGranted.RewardTier }
				});
		}
	}

	/// <summary>
	/// Sends game_end with a won/lost flag, the final round, and total winnings for every seat. The
	/// same four stats as game_start are added when stats exist.
	/// </summary>
	public static void EndGame(Logic model, StageStats stageStats, string stageReference)
	{
		bool playerWon = model.PlayerWon();
		JeopardyLog log = new JeopardyLog("core_game", "game_end", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference },
			{ "player_won", playerWon },
			{ "round_reference", model.CurrentRoundType.ToString() },
		}).AddScores(model, true);
		if (stageStats != null)
		{
			log.EventData("player_average_rtp", stageStats.AverageRtp);
			log.EventData("player_average_score", stageStats.AverageScore);
			log.EventData("games_played", stageStats.GamesPlayed);
			log.EventData("player_win_rate", stageStats.WinRate);
		}
		log.Dispatch();
	}

	/// <summary>
	/// Logs the end-of-game XP credit, then one credit per granted item. All records share the same
	/// game id and win flag.
	/// </summary>
	public static void EndGameRewards(Logic model, int xpReward, string stageReference, Rewards rewards)
	{
		Dictionary<string, object> eventData = new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "player_won", model.PlayerWon() }
		};

		// A shallow copy is used so that amount_before_event goes only on the XP record. The item
		// records get eventData without it.
		Dictionary<string, object> softCurrencyEventData = new Dictionary<string, object>(eventData);
		// This assumes cumulative_xp already includes this game's XP. Example: stored 1500 with a
		// reward of 200 gives 1300. If the stored value is smaller than the reward, the result is
		// clamped to 0.
		long amountBeforeEvent = Math.Max(0, UserDataStore.GetInt("cumulative_xp", 0) - xpReward);
		softCurrencyEventData.Add("amount_before_event", amountBeforeEvent);

		Transaction("game_end_reward", "xp", xpReward, stageReference, true, softCurrencyEventData);

		List<PlayerItem> reward = rewards.ItemsGranted;

		if (reward != null)
		{
			foreach (PlayerItem item in reward)
			{
				Transaction("game_end_reward", item.ItemReference, item.Quantity, stageReference, true, eventData);
			}
		}
	}

	/// <summary>
	/// Logs rewards from the end-game power-up bonus. It does nothing when there is no bonus.
	/// Otherwise it sends one record per collectible granted from that bonus source, then separate
	/// soft and hard currency records when their bonus totals are positive.
	/// </summary>
	public static void EndGameBonusReceive(PowerUpBonus bonus, string stageReference, Rewards rewards)
	{
		if (bonus == null)
		{
			return;
		}

		//collectible reward logging
		Dictionary<PlayerCollectible, int> onlyCollectibleRewardsByQuantity = rewards.CollectiblesGranted.GetQuantityBySource(Game.CollectibleGrantSource.PowerUpBonus);
		foreach (KeyValuePair<PlayerCollectible, int> entry in onlyCollectibleRewardsByQuantity)
		{
			// Collectibles with a zero or negative quantity are skipped. gained_collectible_level
			// is always logged as 1 here.
			if (entry.Value > 0)
			{
				var collectibleEventData = new Dictionary<string, object>() {
					{ "game_id", gameId },
					{ "collectible_reference", entry.Key.Reference },
					{ "collectible_level", entry.Key.Level },
					{ "gained_collectible_level", 1 },
					{ "stage_reference", stageReference }
				};
				Transaction("end_game_bonus_receive", "collectible", entry.Value, stageReference, true, collectibleEventData);
			}
		}

		//soft & hard currency reward logging
		var currencyEventData = new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference }
		};
		// Both currency records share currencyEventData. Transaction only reads it, so sharing is
		// harmless.
		if (rewards.TotalSoftCurrencyGrantedFromBonus > 0)
		{
			Transaction("end_game_bonus_receive", "soft_currency", rewards.TotalSoftCurrencyGrantedFromBonus, stageReference, true, currencyEventData);
		}
		if (rewards.TotalHardCurrencyGrantedFromBonus > 0)
		{
			Transaction("end_game_bonus_receive", "hard_currency", rewards.TotalHardCurrencyGrantedFromBonus, stageReference, true, currencyEventData);
		}
	}

	/// <summary>
	/// A debit of hard currency for the shuffler, tagged with the round it happened in.
	/// </summary>
	public static void ShufflerHardCurrencySpend(Logic model, string stageReference, int amountSpent)
	{
		Transaction("shuffler_hard_currency_spend", "hard_currency", amountSpent, stageReference, false, new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "round_reference", model.CurrentRoundType.ToString() }
		});
	}

	/// <summary>
	/// This is a UI record, not a transaction, because nothing was spent. amount holds the cost the
	/// player couldn't pay.
	/// </summary>
	public static void ShufflerInsufficientHardCurrency(Logic model, string stageReference, int amountSpent)
	{
		new JeopardyLog("ui", "not_enough_hard_currency_shuffler", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "amount", amountSpent },
			{ "item", "hard_currency" },
			{ "source_sink", stageReference },
			{ "round_reference", model.CurrentRoundType.ToString() }
		}).Dispatch();
	}

	/// <summary>
	/// Logs a respin's hard-currency debit. It records the power-up being replaced, and the slot
	/// index is stored under the "rank" key.
	/// </summary>
	public static void PowerupRespin(PowerUp oldPowerUp, int amountSpent, string stageReference, int slotIndex, string rewardReference)
	{
		Transaction("powerup_respin_hard_currency_spend", "hard_currency", amountSpent, stageReference, false, new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "powerup_reference", oldPowerUp.Reference },
			{ "rank", slotIndex },
			{ "reward_reference", rewardReference }
		});
	}

	public static void InGameWatchAdButtonAppear(string context, string stageReference, string roundReference)
	{
	    // The event name is built from context. For example, context "shuffler" gives
	    // "shuffler_ad_button_appear".
	    new JeopardyLog("ui", context + "_ad_button_appear", new Dictionary<string, object>()
        {
            { "game_id", gameId },
            { "source_sink", stageReference },
            { "round_reference", roundReference }
        }).Dispatch();
	}

	/// <summary>
	/// The UI counterpart of PowerupRespin for a player who can't pay. It logs the same
	/// slot-as-rank and reward keys, with the respin cost as amount.
	/// </summary>
	public static void PowerupRespinWithoutEnoughHardCurrency(string stageReference, string powerupReference, int costOfRespin, int slotIndex, string rewardReference)
	{
		new JeopardyLog("ui", "not_enough_hard_currency_powerup_respin", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "item", "hard_currency" },
			{ "amount", costOfRespin },
			{ "source_sink", stageReference },
			{ "powerup_reference", powerupReference },
			{ "rank", slotIndex },
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	/// <summary>
	/// The caller reads HighestCompleteTier before granting collectibles and passes it in. An event
	/// is sent only when the tier strictly rises, and it reports the new tier alone. Example: old 2
	/// and new 4 gives one event with bonus_level 4, with no separate event for tier 3.
	/// </summary>
	public static void CollectibleTierImprovement(int oldHighestTier)
	{
		int highestCompleteTier = PlayerCollectibleStore.HighestCompleteTier;

		if (highestCompleteTier > oldHighestTier)
		{
			new JeopardyLog("collectibles", "full_set_bonus_receive", new Dictionary<string, object>() {
				{"bonus_level", highestCompleteTier}
			}).Dispatch();
		}
	}

	/// <summary>
	/// Sends one credit per starting item with a positive quantity, from the source
	/// "admin_new_user". The event name is built from the item reference. For example,
	/// "soft_currency" gives "initial_soft_currency_receive".
	/// </summary>
	public static void InitialGrantedItemsReceipt(Dictionary<string, long> grantedItems)
	{
		foreach (KeyValuePair<string, long> pair in grantedItems)
		{
			long quantity = pair.Value;
			if (quantity <= 0)
			{
				continue;
			}

			string itemReference = pair.Key;
			string eventName = "initial_" + itemReference + "_receive";
			Transaction(eventName, itemReference, quantity, "admin_new_user", true);
		}
	}

	/// <summary>
	/// This is the common transaction record. The sign lives only in "type" (credit or debit), and
	/// "amount" is always the absolute value. Math.Abs on long.MinValue throws OverflowException.
	/// The event name is stored both as the record's event name and under "event_name". Extra
	/// eventData keys are added after the base keys.
	/// </summary>
	public static void Transaction(string eventName, string itemReference, long quantity, string sourceSink,
		bool isCredit, Dictionary<string, object> eventData = null)
	{
		var log = new JeopardyLog("transaction", eventName, new Dictionary<string, object>
		{
			{ "item", itemReference },
			{ "type", isCredit ? "credit" : "debit" },
			{ "amount", Math.Abs(quantity) },
			{ "source_sink", sourceSink },
			{ "event_name", eventName }
		});
		if (eventData != null)
		{
			foreach (KeyValuePair<string, object> pair in eventData)
			{
				log.EventData(pair.Key, pair.Value);
			}
		}
		log.Dispatch();
	}

    /// <summary>
    /// Logs the currency rewards for every level gained in one jump, as up to two credits: soft and
    /// hard. Example: going from level 3 to 5 adds up the rewards for levels 4 and 5. When newLevel
    /// is below oldLevel the loop doesn't run, both sums stay 0, and nothing is sent.
    /// </summary>
    public static void LevelUp(string stageReference, int oldLevel, int newLevel)
    {
        if (oldLevel == newLevel)
        {
            return;
        }

		var softCurrencyReward = 0;
		var hardCurrencyReward = 0;
		for (var i = 1; (i <= (newLevel - oldLevel)); i++)
		{
			softCurrencyReward += LevelDataStore.GetSoftCurrencyRewardForLevel(oldLevel + i);
			hardCurrencyReward += LevelDataStore.GetHardCurrencyRewardForLevel(oldLevel + i);
		}

		var dict = new Dictionary<string, object>
		{
			{ "game_id", gameId },
			{ "old_level", oldLevel },
			{ "new_level", newLevel }
		};
		// Each currency is logged only when its sum is positive. Both records reuse the same dict
		// with the old and new levels.
		if (softCurrencyReward > 0)
		{
			Transaction("player_levelup", "soft_currency", softCurrencyReward, stageReference, true, dict);
		}
		if (hardCurrencyReward > 0)
		{
			Transaction("player_levelup", "hard_currency", hardCurrencyReward, stageReference, true, dict);
		}
    }

	/// <summary>
	/// Logs how a power-up reached a slot, through receiveType, with the slot index stored as
	/// "rank".
	/// </summary>
	public static void GetPowerUp(Logic model, PowerUp powerUp, string receiveType, string stageReference, int slotIndex, string rewardReference)
	{
		new JeopardyLog("core_game", "powerups_receive", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference },
			{ "powerup_reference", powerUp.Reference },
			{ "rank", slotIndex },
			{"receive_type", receiveType},
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	/// <summary>
	/// No result is passed to QuestionLog, so clue_num comes from the model's current question
	/// number.
	/// </summary>
	public static void UsePowerUp(Logic model, PowerUpType type, string stageReference, string clueType)
	{
		QuestionLog("powerup_use", model, stageReference, clueType)
			.EventData("powerup_reference", type.ToString())
			.Dispatch();
	}

	/// <summary>
	/// Passing the result makes clue_num come from result.QuestionNumber. Daily-double and
	/// point-doubler flags are added for each AI opponent.
	/// </summary>
	public static void AnswerComplete(Logic model, AnswerQuestionResult result, string stageReference, string clueType)
	{
		QuestionLog("clue_complete", model, stageReference, clueType, result)
			.EventData("is_daily_double", result.WasDailyDouble)
			.EventData("answer_correct", result.Correct)
			.EventData("rank", model.PlayerRank)
			.EventData("points_earned", result.PointsEarned)
			.AddOpponentDailyAndPointDoubleStatuses(model)
			.Dispatch();
	}

	/// <summary>
	/// Logs event points earned from one clue, with the same clue keys QuestionLog uses.
	/// amount_before_event is the participation's PointsEarned minus this clue's points, clamped at
	/// 0. It stays 0 if there is no participation. Example: 250 earned with 50 from this clue gives
	/// 200.
	/// </summary>
	public static void EventPointsGrantedForClue(Logic model, int pointsEarned, string stageReference, string clueType, string eventReference)
	{
		long amountBeforeEvent = 0;

		var p = PlayerEventParticipationStore.Get(eventReference);
		if (p != null)
		{
			amountBeforeEvent = Math.Max(0, p.PointsEarned - pointsEarned);
		}

		Dictionary<string, object> eventData = new Dictionary<string, object>()
		{
			{ "game_id", gameId },
			{ "round_reference", model.CurrentRoundType.ToString() },
			{ "category_reference", model.SelectedCategory.Reference },
			{ "subject_reference", model.SelectedQuestion.Subject },
			{ "question_reference", model.SelectedQuestion.Reference },
			{ "question_price", model.CurrentWager },
			{ "clue_type", clueType },
			{ "amount_before_event", amountBeforeEvent }
		};

		Transaction("event_reward_receive_from_clue", "event_pts", pointsEarned, stageReference, true, eventData);
	}

	/// <summary>
	/// Uses the result's question number, like AnswerComplete, but records only the daily-double
	/// flag and the opponent statuses.
	/// </summary>
	public static void AnswerTimeout(Logic model, AnswerQuestionResult result, string stageReference, string clueType)
	{
		QuestionLog("clue_time_out", model, stageReference, clueType, result)
			.EventData("is_daily_double", result.WasDailyDouble)
			.AddOpponentDailyAndPointDoubleStatuses(model)
			.Dispatch();
	}

	/// <summary>
	/// The result is not passed to QuestionLog here, so clue_num comes from the model. result is
	/// read only for WasDailyDouble.
	/// </summary>
	public static void Pass(Logic model, AnswerQuestionResult result, string stageReference, string clueType)
	{
		QuestionLog("clue_pass", model, stageReference, clueType)
			.EventData("is_daily_double", result.WasDailyDouble)
			.AddOpponentDailyAndPointDoubleStatuses(model)
			.Dispatch();
	}

	/// <summary>
	/// Logs each collectible grant in rewards. The "before" quantity is the collectible's current
	/// quantity minus everything granted to it in this rewards object. Example: 7 held now, with
	/// two grants of 2 and 1 this game, gives amount_before_event 4 on both records. Only clue and
	/// power-up sources are logged; other grant sources are skipped.
	/// </summary>
	public static void CollectiblesGranted(Logic model, Rewards rewards, string stageReference)
	{
		//collectible reward logging
		List<CollectibleReward> collectibleRewardGrants = rewards.CollectiblesGranted.GetAllRewards();
		foreach (CollectibleReward collectibleReward in collectibleRewardGrants)
		{
			long oldCollectibleQuantity = collectibleReward.PlayerCollectible.Quantity - rewards.CollectiblesGranted.GetQuantityByCollectible()[collectibleReward.PlayerCollectible];

			Dictionary<string, object> collectibleEventData = new Dictionary<string, object>()
			{
				{ "game_id", gameId },
				{ "collectible_level", collectibleReward.Level },
				{ "collectible_reference", collectibleReward.Subject },
				{ "amount_before_event", oldCollectibleQuantity }
			};

			switch (collectibleReward.Source)
			{
				// A grant from an answered clue logs the same round, category, subject, question
				// and wager keys as the other clue events.
				case Game.CollectibleGrantSource.AnsweredQuestion:
					collectibleEventData.Add("round_reference", model.CurrentRoundType.ToString());
					collectibleEventData.Add("category_reference", model.SelectedCategory.Reference);
					collectibleEventData.Add("subject_reference", model.SelectedQuestion.Subject);
					collectibleEventData.Add("question_reference", model.SelectedQuestion.Reference);
					collectibleEventData.Add("question_price", model.CurrentWager);
					Transaction("collectible_receive_from_clue", "collectible", collectibleReward.Quantity, stageReference, true, collectibleEventData);
					break;
				// A grant from a power-up logs which power-up produced it, under a different event
				// name.
				case Game.CollectibleGrantSource.PowerUp:
					collectibleEventData.Add("powerup_reference", collectibleReward.PowerUpUsed.ToString());
					Transaction("powerup_bonus_receive", "collectible", collectibleReward.Quantity, stageReference, true, collectibleEventData);
					break;
			}
		}
	}

	/// <summary>
	/// Sends the clue-selection start with the question number and total winnings for all seats.
	/// </summary>
	public static void StartClueChoose(Logic model, string stageReference)
	{
		new JeopardyLog("core_game", "clue_choose_start", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "round_reference", model.CurrentRoundType.ToString() },
			{ "stage_reference", stageReference },
			{ "clue_num", model.CurrentQuestionNumber }
		}).AddScores(model).Dispatch();
	}

	/// <summary>
	/// Identifies the chosen clue fully but, unlike the start event, carries no scores.
	/// </summary>
	public static void EndClueChoose(Logic model, string stageReference, string clueType)
	{
		new JeopardyLog("core_game", "clue_choose_end", new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "stage_reference", stageReference },
			{ "round_reference", model.CurrentRoundType.ToString() },
			{ "category_reference", model.SelectedCategory.Reference },
			{ "subject_reference", model.SelectedQuestion.Subject },
			{ "question_reference", model.SelectedQuestion.Reference },
			{ "question_price", model.CurrentWager },
			{ "clue_type", clueType },
			{ "clue_num", model.CurrentQuestionNumber }
		}).Dispatch();
	}

	/// <summary>
	/// QuestionLog is called with useTotalWinnings false, so the scores are the current winnings,
	/// not totals. In daily-double mode, a second question_price entry is added with
	/// CurrentQuestionValue, after the one QuestionLog filled from CurrentWager. The wager itself
	/// is logged as soft_currency_bet.
	/// </summary>
	public static void EndClueWager(Logic model, string stageReference, string clueType)
	{
		var log = QuestionLog("wagering_end", model, stageReference, clueType, null, false);
		if (model.InDailyDoubleMode)
		{
			log.EventData("question_price", model.CurrentQuestionValue);
		}
		log.EventData("soft_currency_bet", model.CurrentWager);
		log.EventData("is_daily_double", model.InDailyDoubleMode);
		log.Dispatch();
	}

	/// <summary>
	/// Starts a purchase's tracking: a new transaction id that the success or failure record will
	/// reuse. The local price is the store's localized price converted to double. The USD price
	/// comes from PurchaseStore.
	/// </summary>
	public static void IapRequest(string reference)
	{
		Purchase purchase = PurchaseStore.Get(reference);
		UnityEngine.Purchasing.Product product = IAPManager.Instance.GetProduct(reference);
		iapTransactionId = Guid.NewGuid().ToString();

		new JeopardyLog("application", "iap_request", new Dictionary<string, object>() {
			{ "velrilix_transaction_id", iapTransactionId },
			{ "product_name", purchase.Name },
			{ "product_id", product.definition.storeSpecificId },
			{ "usd_price", purchase.DollarCost },
			{ "local_currency", product.metadata.isoCurrencyCode },
			{ "local_price", Convert.ToDouble(product.metadata.localizedPrice) }
		}).Dispatch();
	}

	/// <summary>
	/// Iap reads this value once and clears it. A sink set for one purchase is not reused for the
	/// next successful one.
	/// </summary>
	public static void SetIapSourceSink(string sourceSink)
	{
		iapSourceSink = sourceSink;
	}

	/// <summary>
	/// Logs a successful purchase. It reports revenue under the store-specific product id and the
	/// USD price, then sends iap_purchase. source_sink defaults to "store" when no sink was set.
	/// Both purchase-linking fields are cleared afterwards.
	/// </summary>
	public static void Iap(string reference)
	{
		Purchase purchase = PurchaseStore.Get(reference);
		UnityEngine.Purchasing.Product product = IAPManager.Instance.GetProduct(reference);
		double amount = purchase.DollarCost;
		string productWorldId = product.definition.storeSpecificId;

		AmazonMobileAnalytics.Instance.LogRevenue(productWorldId, amount);

		string sourceSink = "store";
		if (iapSourceSink != null)
		{
			sourceSink = iapSourceSink;
		}

		new JeopardyLog("application", "iap_purchase", new Dictionary<string, object>() {
			{ "velrilix_transaction_id", iapTransactionId },
			{ "product_name", purchase.Name },
			{ "product_id", product.definition.storeSpecificId },
			{ "usd_price", purchase.DollarCost },
			{ "local_currency", product.metadata.isoCurrencyCode },
			{ "local_price", Convert.ToDouble(product.metadata.localizedPrice) },
			{ "status", "success" },
			{ "game_id", gameId },
			{ "iap_reference", reference },
			{ "source_sink", sourceSink },
			{ "cash_spent", amount }
		}).Dispatch();

		iapTransactionId = null;
		iapSourceSink = null;
	}

	/// <summary>
	/// Logs a failed purchase with the caller's status text. It clears the transaction id but
	/// leaves iapSourceSink as it is.
	/// </summary>
	public static void IapFailure(string reference, string status)
	{
		Purchase purchase = PurchaseStore.Get(reference);
		UnityEngine.Purchasing.Product product = IAPManager.Instance.GetProduct(reference);
		double amount = purchase.DollarCost;
		string productWorldId = product.definition.storeSpecificId;

		new JeopardyLog("application", "iap_purchase_fail", new Dictionary<string, object>() {
			{ "velrilix_transaction_id", iapTransactionId },
			{ "product_name", purchase.Name },
			{ "product_id", product.definition.storeSpecificId },
			{ "usd_price", purchase.DollarCost },
			{ "local_currency", product.metadata.isoCurrencyCode },
			{ "local_price", Convert.ToDouble(product.metadata.localizedPrice) },
			{ "status", status },
			{ "iap_reference", reference }
		}).Dispatch();

		iapTransactionId = null;
	}

	/// <summary>
	/// Logs the currency delivered by a purchase as a credit from "store". name is added whenever
	/// ltoReference differs from the empty string; a null ltoReference also passes that check and
	/// logs a null name.
	/// </summary>
	public static void IapAmountClaim(string itemReference, int amountGained, string iapReference, double dollarCost, string ltoReference)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("iap_reference", iapReference);
		dict.Add("cash_spent", dollarCost);

		if (ltoReference != string.Empty)
		{
			dict.Add("name", ltoReference);
		}

		Transaction("iap_complete", itemReference, amountGained, "store", true, dict);
	}

	/// <summary>
	/// Compares two test-choice maps and logs the changes. A changed choice gives an exit then a
	/// join, a removed test gives an exit, and a new test gives a join. Unchanged entries log
	/// nothing. Null maps count as empty. Example: old {a:x, b:y} and new {a:z, c:w} gives exit
	/// a/x, join a/z, exit b/y and join c/w.
	/// </summary>
	public static void ABTestChoices(Dictionary<string, string> oldTestChoices, Dictionary<string, string> newTestChoices)
	{
		oldTestChoices = oldTestChoices ?? new Dictionary<string, string>();
		newTestChoices = newTestChoices ?? new Dictionary<string, string>();
		foreach (var pair in oldTestChoices)
		{
			if (newTestChoices.ContainsKey(pair.Key) && newTestChoices[pair.Key] != pair.Value)
			{
				ABTestExit(pair.Key, pair.Value);
				ABTestJoin(pair.Key, newTestChoices[pair.Key]);
			}
			else if (!newTestChoices.ContainsKey(pair.Key))
			{
				ABTestExit(pair.Key, pair.Value);
			}
		}
		foreach (var pair in newTestChoices)
		{
			if (!oldTestChoices.ContainsKey(pair.Key))
			{
				ABTestJoin(pair.Key, pair.Value);
			}
		}
	}

	private static void ABTestExit(string testName, string choiceName)
	{
		new JeopardyLog("application", "ab_test_exit", new Dictionary<string, object>() {
			{ "test_name", testName },
			{ "choice_name", choiceName }
		}).Dispatch();
	}

	private static void ABTestJoin(string testName, string choiceName)
	{
		new JeopardyLog("application", "ab_test_join", new Dictionary<string, object>() {
			{ "test_name", testName },
			{ "choice_name", choiceName }
		}).Dispatch();
	}

	/// <summary>
	/// Only zero is skipped. A negative amount would still be logged as a credit of its absolute
	/// value through Transaction. The empty dictionary adds no keys.
	/// </summary>
	public static void CollectJDPot(int amount)
	{
		if (amount == 0)
		{
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>();
		Transaction("soft_currency_pot_collect", "soft_currency", amount, "soft_currency_pot", true, data);
	}

	/// <summary>
	/// The source names the tier. For example, tier 3 gives source_sink "gem_tier_3".
	/// </summary>
	public static void CollectTierBonusJDPot(int amount, int tier)
	{
		if (amount == 0)
		{
			return;
		}

		Transaction("tier_bonus_collect", "soft_currency", amount, "gem_tier_" + tier, true);
	}

	public static void LoginScreenAppeared()
	{
		// Logged only while AchievementHelper reports eligibility. Otherwise the screen showing
		// goes unrecorded. WelcomeScreenAppeared uses the same gate.
		if (!AchievementHelper.EligibleForGameFirstShowFinished())
		{
			return;
		}

		new JeopardyLog("ui_ftue", "login_screen_appear").Dispatch();
	}

	public static void PowerUpInfoModalCarouselShown()
	{
		new JeopardyLog("ui", "powerup_screen_info_button_click").Dispatch();
	}

	public static void PowerUpScreenPlayButtonPress()
	{
		new JeopardyLog("ui", "powerup_screen_play_button_click").Dispatch();
	}

	// Limited Time Offers

	public static void OfferModalShown(Offer offer)
	{
		// The four offer UI methods here send the same two keys, the offer and its IAP reference,
		// and differ only in event name.
		var dictionary = new Dictionary<string, object>
		{
			{ "name", offer.Reference },
			{ "iap_reference", offer.PurchaseReference }
		};

		new JeopardyLog("ui", "LTO_modal_appear", dictionary).Dispatch();
	}

	public static void OfferModalDismiss(Offer offer)
	{
		var dictionary = new Dictionary<string, object>
		{
			{ "name", offer.Reference },
			{ "iap_reference", offer.PurchaseReference }
		};

		new JeopardyLog("ui", "LTO_modal_dismiss", dictionary).Dispatch();
	}

	public static void OfferModalButtonClick(Offer offer)
	{
		var dictionary = new Dictionary<string, object>
		{
			{ "name", offer.Reference },
			{ "iap_reference", offer.PurchaseReference }
		};

		new JeopardyLog("ui", "LTO_modal_click", dictionary).Dispatch();
	}

	public static void OfferShownInStore(Offer offer)
	{
		var dictionary = new Dictionary<string, object>
		{
			{ "name", offer.Reference },
			{ "iap_reference", offer.PurchaseReference }
		};

		new JeopardyLog("ui", "LTO_store_appear", dictionary).Dispatch();
	}

	// Generic Ui

	public static void ModalShown(string modalName)
	{
		// A null or empty name logs nothing. Otherwise the event name is the name plus a fixed
		// suffix, for example "settings" gives "settings_modal_appear".
		if (string.IsNullOrEmpty(modalName)) return;
		new JeopardyLog("ui", modalName + "_modal_appear").Dispatch();
	}

	public static void ModalHidden(string modalName)
	{
		if (string.IsNullOrEmpty(modalName)) return;
		new JeopardyLog("ui", modalName + "_modal_dismiss").Dispatch();
	}

	public static void ButtonClick(string buttonName)
	{
		if(string.IsNullOrEmpty(buttonName)) return;
		new JeopardyLog("ui", buttonName + "_click").Dispatch();
	}

	// Mini Store

	public static void ImpulsePurchaseModalShown(Logic model, Stage stage, ImpulsePurchaseModal.PurchaseContext context)
	{
		// round_reference uses "Powerup_Screen" for the respin context and the model's round
		// otherwise. The model is read only in the second case.
		new JeopardyLog("ui", "mini_store_appear", new Dictionary<string, object>()
		{
			{ "location", context.ToString().Underscore() },
			{ "game_id", gameId },
			{ "stage_reference", stage.Reference },
			{ "round_reference", context == ImpulsePurchaseModal.PurchaseContext.PowerupRespin ? "Powerup_Screen" : model.CurrentRoundType.ToString() },
		}).Dispatch();
	}

	// Challenges

	public static void ChallengesScreenEnter()
	{
		new JeopardyLog("ui", "challenge_screen_enter").Dispatch();
	}

	public static void ChallengeInfoButtonClick()
	{
		new JeopardyLog("ui", "challenge_info_button_click").Dispatch();
	}

	public static void ChallengeInfoAppear()
	{
		new JeopardyLog("ui", "challenge_info_appear").Dispatch();
	}

	public static void ChallengeSeeScoresButtonClick()
	{
		new JeopardyLog("ui", "challenge_see_scores_button_click").Dispatch();
	}

	public static void ChallengeCreateButtonClick(string location)
	{
		new JeopardyLog("ui", "challenge_create_button_click", new Dictionary<string, object>()
		{
			{ "location", location },
			{ "game_id", gameId }
		}).Dispatch();
	}

	public static void ChallengeAcceptRematchButtonClick()
	{
		new JeopardyLog("ui", "challenge_accept_rematch_button_click").Dispatch();
	}

	public static void ChallengeCreateButtonAppear()
	{
		new JeopardyLog("ui", "challenge_create_button_appear", new Dictionary<string, object>()
		{
			{ "game_id", gameId }
		}).Dispatch();
	}

	public static void ChallengeSelectFriendsScreenEnter(int numFriends)
	{
		new JeopardyLog("ui", "challenge_select_friends_screen_enter", new Dictionary<string, object>()
		{
			{ "amount", numFriends }
		}).Dispatch();
	}

	public static void ChallengeSendButtonClick(int numFriends)
	{
		new JeopardyLog("ui", "challenge_send_button_click", new Dictionary<string, object>()
		{
			{ "amount", numFriends }
		}).Dispatch();
	}

	public static void ChallengeFacebookLoginButtonClick()
	{
		new JeopardyLog("ui", "challenge_fb_login_button_click").Dispatch();
	}

	public static void MailboxFacebookLoginButtonClick()
	{
		new JeopardyLog("ui", "fb_login_button_click_mailbox").Dispatch();
	}

	public static void LeaderboardRankChangeShow(User user, View.VisibleRankChange rankChange)
	{
		// Looks up the user's entry from before the rank change. If there is no surrounding list,
		// or the user is not in it, rank and score are logged as 0.
		var entry = rankChange.SurroundingBefore == null ? null : rankChange.SurroundingBefore.Find(e => e.UserId == user.Id);

		new JeopardyLog("ui", "leaderboard_end_game_appear", new Dictionary<string, object>()
        {
			{ "rank", entry == null ? 0 : entry.Rank },
			{ "leaderboard_type", rankChange.Leaderboard.LeaderboardType },
			{ "player_score", entry == null ? 0 : entry.Score}
		}).Dispatch();
	}

	public static void LeaderboardRankChangeDismiss(User user, View.VisibleRankChange rankChange)
	{
		// Uses the list from after the change, so the dismiss record shows the updated rank and
		// score.
		var entry = rankChange.SurroundingAfter.Find(e => e.UserId == user.Id);

		new JeopardyLog("ui", "leaderboard_end_game_dismiss", new Dictionary<string, object>()
		{
			{ "rank", entry == null ? 0 : entry.Rank },
			{ "leaderboard_type", rankChange.Leaderboard.LeaderboardType },
			{ "player_score", entry == null ? 0 : entry.Score}
		}).Dispatch();
	}

	// One-Time Tutorial Logging

	public static void DailyDoublePopupShown()
	{
		new JeopardyLog("ui_ftue", "dailydouble_ftue_appear").Dispatch();
	}

	public static void PowerupInGamePopupShown(Stage stage, PowerUpType powerUp)
	{
		new JeopardyLog("ui_ftue", "powerup_ftue_popup_appear", new Dictionary<string, object>() {
			{ "powerup_reference", powerUp.ToString() },
			{ "stage_reference", stage == null ? string.Empty : stage.Reference }
		}).Dispatch();
	}

	public static void FirstClueChooseTipShown()
	{
		new JeopardyLog("ui_ftue", "cluechoose_ftue_appear").Dispatch();
	}

	public static void JDPotCollectionTipShown()
	{
		new JeopardyLog("ui_ftue", "soft_currency_pot_ftue_appear").Dispatch();
	}

	public static void FinalFTUEPopupShown()
	{
		new JeopardyLog("ui_ftue", "end_ftue_appear").Dispatch();
	}

	public static void FinalFTUEPopupDismissed()
	{
		new JeopardyLog("ui_ftue", "end_ftue_dismiss").Dispatch();
	}

	public static void ShufflerTipShown()
	{
		new JeopardyLog("ui_ftue", "shuffler_ftue_appear").Dispatch();
	}

	public static void ShufflerTipDismissed()
	{
		new JeopardyLog("ui_ftue", "shuffler_ftue_dismiss").Dispatch();
	}

	public static void CannotAffordGame(string stageReference)
	{
		new JeopardyLog("ui", "no_soft_currency_popup_appear", new Dictionary<string, object>() {
			{ "stage_reference", stageReference }
		}).Dispatch();
	}

	public static void MatchmakingScreenShown()
	{
		new JeopardyLog("ui", "matchmaking_screen_appear").Dispatch();
	}

	public static void MatchmakingCanceled()
	{
		new JeopardyLog("ui", "matchmaking_cancel_button_click").Dispatch();
	}

	public static void StartShowButtonClicked()
	{
		new JeopardyLog("ui", "start_show_button_click").Dispatch();
	}

	// Screence Enter Events

	public static void StoreScreenEnter()
	{
		new JeopardyLog("ui", "store_screen_enter").Dispatch();
	}

	public static void MailboxScreenEnter()
	{
		new JeopardyLog("ui", "mailbox_screen_enter").Dispatch();
	}

	public static void CollectibleScreenEnter()
	{
		new JeopardyLog("ui", "collectible_screen_enter").Dispatch();
	}

	public static void LobbyScreenEnter()
	{
		// Clearing the id ends the game scope. Events until the next StartGame log a null game_id,
		// and RewardedAdButtonClick leaves the key out.
		gameId = null;
		new JeopardyLog("ui", "lobby_screen_enter").Dispatch();
		// The same lobby entry is also sent as a custom event through SwrveManager, under the
		// dotted name "ui.lobby_screen_enter".
		SwrveManager.Instance.SendCustomEvent("ui.lobby_screen_enter", null);
	}

	// Leaderboard Button Clicked Events

	public static void NativeAchievementButtonClicked()
	{
		new JeopardyLog("ui", "native_achievement_button_click").Dispatch();
	}

	public static void NativeLeaderboardButtonClicked(int rank, int playerScore)
	{
		new JeopardyLog("ui", "native_leaderboard_button_click", new Dictionary<string, object>()
        {
            { "rank", rank },
            { "player_score", playerScore }
        }).Dispatch();
	}

	public static void LeaderboardSummaryScreenEnter()
	{
		new JeopardyLog("ui", "leaderboard_summary_screen_enter").Dispatch();
	}

	// Mailbox Message Button Clicked Events

	public static void MailboxMessageOpen(MailboxMessage.MessageTypes messageType)
	{
		new JeopardyLog("ui", "mailbox_claim_button_click", new Dictionary<string, object>() {
			{ "mail_type", messageType.ToString() }
		}).Dispatch();
	}

	// Misc Button Clicked events

	public static void FaqScreenEnter()
	{
		new JeopardyLog("ui", "faq_screen_enter").Dispatch();
	}

	// Store Events

	public static void StoreProductClick(string itemReference)
	{
		new JeopardyLog("ui", "product_click", new Dictionary<string, object>() {
			{ "item", itemReference },
			{ "source_sink", "store" }
		}).Dispatch();
	}

	public static void StoreProductPurchaseButtonClick(string itemReference, string sourceSink)
	{
		// The sink is stored before logging so that a later Iap success record reports where the
		// purchase began.
		SetIapSourceSink(sourceSink);
		new JeopardyLog("ui", "product_purchase_button_click", new Dictionary<string, object>() {
			{ "item", itemReference },
			{ "source_sink", sourceSink }
		}).Dispatch();
	}

	public static void StoreProductPurchaseCancelButtonClick(string itemReference)
	{
		new JeopardyLog("ui", "product_purchase_cancel_button_click", new Dictionary<string, object>() {
			{ "item", itemReference },
			{ "source_sink", "store" }
		}).Dispatch();
	}

	public static void ImpulseStoreProductClick(Logic model, string itemReference, ImpulsePurchaseModal.PurchaseContext context, string stageReference)
	{
		new JeopardyLog("ui", "mini_store_product_click", new Dictionary<string, object>()
        {
			{ "game_id", gameId },
			{ "item", itemReference },
			{ "stage_reference", stageReference },
			{ "source_sink", "mini_store" },
			{ "round_reference", context == ImpulsePurchaseModal.PurchaseContext.PowerupRespin ? "Powerup_Screen" : model.CurrentRoundType.ToString() },
			{ "location", context.ToString().Underscore() }
		}).Dispatch();
	}

	public static void ImpulseStoreProductPurchaseButtonClick(Logic model, string itemReference, ImpulsePurchaseModal.PurchaseContext context, string stageReference)
	{
		// Mini-store purchases set the sink to "mini_store", which overrides the store default in
		// the Iap record.
		SetIapSourceSink("mini_store");
		new JeopardyLog("ui", "mini_store_product_purchase_button_click", new Dictionary<string, object>()
        {
			{ "game_id", gameId },
			{ "item", itemReference },
			{ "stage_reference", stageReference },
			{ "source_sink", "mini_store" },
			{ "round_reference", context == ImpulsePurchaseModal.PurchaseContext.PowerupRespin ? "Powerup_Screen" : model.CurrentRoundType.ToString() },
			{ "location", context.ToString().Underscore() }
		}).Dispatch();
	}

	public static void ImpulseStoreProductPurchaseCancelButtonClick(Logic model, string itemReference, ImpulsePurchaseModal.PurchaseContext context, string stageReference)
	{
		new JeopardyLog("ui", "mini_store_product_purchase_cancel_button_click", new Dictionary<string, object>()
		{
			{ "game_id", gameId },
			{ "item", itemReference },
			{ "stage_reference", stageReference},
			{ "source_sink", "mini_store" },
			{ "round_reference", context == ImpulsePurchaseModal.PurchaseContext.PowerupRespin ? "Powerup_Screen" : model.CurrentRoundType.ToString() },
			{ "location", context.ToString().Underscore() }
		}).Dispatch();
	}

	public static void NotEnoughGoldBarsPopUpShown(string itemReference)
	{
		new JeopardyLog("ui", "no_hard_currency_at_store_popup_appear", new Dictionary<string, object>() {
			{ "item", itemReference }
		}).Dispatch();
	}

	public static void GoToStoreInsteadOfReplayButtonClicked(string stageReference)
	{
		new JeopardyLog("ui", "replay_store_button_click", new Dictionary<string, object>() {
			{ "stage_reference", stageReference }
		}).Dispatch();
	}

	public static void ReplayButtonClicked()
	{
		new JeopardyLog("ui", "replay_button_click").Dispatch();
	}

	public static void HomeButtonClickedFromFinalResultsScreen()
	{
		new JeopardyLog("ui", "home_button_click").Dispatch();
	}

	public static void QuitButtonClickedFromGame()
	{
		new JeopardyLog("ui", "quit_game_button_clicked").Dispatch();
	}

	public static void GoToStoreAfterUnableToAffordStageButtonClicked(string stageReference, Parameters.LaunchLocations launchLocation)
	{
		var log = new JeopardyLog("ui", "not_enough_soft_currency_store_button_click", new Dictionary<string, object>() {
			{ "stage_reference", stageReference }
		});

		// location is added only when a launch location was specified, as in StartGame.
		if (launchLocation != Parameters.LaunchLocations.Unspecified)
		{
			log.EventData("location", launchLocation.ToString().Underscore());
		}

		log.Dispatch();
	}

	public static void HardCurrencyPlusButtonClicked()
	{
		new JeopardyLog("ui", "hard_currency_store_button_click").Dispatch();
	}

	public static void SoftCurrencyPlusButtonClicked()
	{
		new JeopardyLog("ui", "soft_currency_store_button_click").Dispatch();
	}

	// Nav Bar

	public static void LobbyNavBarCellClicked(View.LobbyPanelName panelName)
	{
		// Only the store, challenges and rewards tabs are logged. Clicks on any other panel send
		// nothing.
		if (panelName == View.LobbyPanelName.Store)
		{
			new JeopardyLog("ui", "tab_store_button_click").Dispatch();
		}

		if (panelName == View.LobbyPanelName.SocialChallenges)
		{
			new JeopardyLog("ui", "tab_challenge_button_click").Dispatch();
		}

		if (panelName == View.LobbyPanelName.Rewards)
		{
			new JeopardyLog("ui", "tab_reward_button_click").Dispatch();
		}
	}

	// Third party logins (semi-socialish)

	public static void FacebookLoginButtonClicked()
	{
		new JeopardyLog("ui", "fb_login_button_click").Dispatch();
	}

	public static void GooglePlayLoginButtonClicked()
	{
		new JeopardyLog("ui", "googleplay_login_button_click").Dispatch();
	}

	public static void GameCenterLoginButtonClicked()
	{
		new JeopardyLog("ui", "gamecenter_login_button_click").Dispatch();
	}

	public static void GuestLoginButtonClicked()
	{
		new JeopardyLog("ui", "guest_login_button_click").Dispatch();
	}

	// Event Events

	public static void EventButtonClick(Model.Event evt)
	{
		// A null event logs a null source_sink instead of skipping the record.
		new JeopardyLog("ui", "event_button_click", new Dictionary<string, object>()
		{
			{"source_sink", evt == null ? null : evt.LoggingReference()}
		}).Dispatch();
	}

	public static void EventRoomJoinButtonClick(string eventLoggingReference)
	{
		new JeopardyLog("ui", "event_room_join_button_click", new Dictionary<string, object>()
		{
			{"source_sink", eventLoggingReference}
		}).Dispatch();
	}

	public static void EventRoomInfoButtonClick(string eventLoggingReference)
	{
		new JeopardyLog("ui", "event_room_info_button_click", new Dictionary<string, object>()
		{
			{"source_sink", eventLoggingReference}
		}).Dispatch();
	}

	public static void EventRoomEnter(Model.Event evt)
	{
		new JeopardyLog("ui", "event_room_enter", new Dictionary<string, object>()
		{
			{"source_sink", evt == null ? null : evt.LoggingReference()}
		}).Dispatch();
	}

	public static void EventRoomCloseButtonClick(Model.Event evt)
	{
		new JeopardyLog("ui", "event_room_close_button_click", new Dictionary<string, object>()
		{
			{"source_sink", evt == null ? null : evt.LoggingReference()}
		}).Dispatch();
	}

	public static void EventRoomLeaderboardButtonClick(Model.Event evt, string leaderboardType)
	{
		new JeopardyLog("ui", "event_room_leaderboard_button_click", new Dictionary<string, object>()
		{
			{"source_sink", evt == null ? null : evt.LoggingReference()},
			{"leaderboard_type", leaderboardType}
		}).Dispatch();
	}

	public static void EventRoomBetButtonClick(Model.Event evt, int betTier)
	{
		new JeopardyLog("ui", "event_room_bet_button_click", new Dictionary<string, object>()
		{
			{"source_sink", evt == null ? null : evt.LoggingReference()},
			{"bet_type", betTier}
		}).Dispatch();
	}

	public static void EventRoomPlayButtonClick(string eventLoggingReference)
	{
		new JeopardyLog("ui", "event_room_play_button_click", new Dictionary<string, object>()
		{
			{"source_sink", eventLoggingReference}
		}).Dispatch();
	}

	// Time-limited Offers

	public static void OfferStarted(Model.PlayerOffer playerOffer)
	{
		// The offer's expiry time, formatted with DATE_FORMAT, is stored under "receive_type".
		var dictionary = new Dictionary<string, object>
		{
			{ "name", playerOffer.OfferReference },
			{ "iap_reference", playerOffer.Offer.PurchaseReference },
			{ "receive_type", playerOffer.ExpiresAt.ToString(DATE_FORMAT) }
		};

		new JeopardyLog("lto", "LTO_receive", dictionary).Dispatch();
	}

	//
	// Tournaments
	//

	public static void TournamentBucketAssign(Tournament tournament, PlayerTournamentParticipation participation, float playerAverageScore)
	{
		// With no participation, nothing is logged.
		if (participation == null)
		{
			return;
		}

		// The tier is the number after the last underscore in the bucket reference. For example,
		// "bucket_3" gives 3. A reference with no underscore is parsed whole. A non-numeric tail
		// leaves tier at 0. Only FormatException is caught, so a tail too large for an int throws
		// OverflowException out of this method.
		string[] split = participation.TournamentBucketReference.Split('_');
		int tier = 0;
		try
		{
			tier = int.Parse(split[split.Length - 1]);
		}
		catch (FormatException)
		{
		}

		new JeopardyLog("event_tournament", "tournament_bucket_assign", new Dictionary<string, object>()
		{
			{"name", tournament.LoggingReference()},
			{"player_average_score", playerAverageScore},
			{"tier", tier}, //shouldn't use engine bucket reference to log tier, but want to sync with tournament creation logs for easy aggregation
			{"rank", participation.TournamentBucketNumber}
		}).Dispatch();
	}

	public static void TournamentRoomEnter(Tournament tournament)
	{
		// The tournament methods reuse the event room event names and source_sink key, so their
		// records group together with the event room records.
		new JeopardyLog("ui", "event_room_enter", new Dictionary<string, object>()
		{
			{"source_sink", tournament.LoggingReference()},
		}).Dispatch();
	}

	public static void TournamentRewardsButtonClick(Tournament tournament, string leaderboardType)
	{
		new JeopardyLog("ui", "event_room_leaderboard_button_click", new Dictionary<string, object>()
		{
			{"source_sink", tournament.LoggingReference()},
			{"leaderboard_type", leaderboardType}
		}).Dispatch();
	}

	public static void TournamentPlayButtonClick(Tournament tournament)
	{
		new JeopardyLog("ui", "event_room_play_button_click", new Dictionary<string, object>()
		{
			{"source_sink", tournament.LoggingReference()}
		}).Dispatch();
	}

	// Rewards

	public static void UnreceivedRewardClick(string rewardReference)
	{
		new JeopardyLog("ui", "reward_unreceived_click", new Dictionary<string, object>() {
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	public static void RewardEquip(string rewardReference)
	{
		new JeopardyLog("ui", "reward_equip", new Dictionary<string, object>() {
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	public static void RewardUnequip(string rewardReference)
	{
		new JeopardyLog("ui", "reward_unequip", new Dictionary<string, object>() {
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	public static void GameCenterAuthSuccess()
	{
		new JeopardyLog("application", "gamecenter_login_success").Dispatch();
	}

	public static void GameCenterAuthFailure()
	{
		new JeopardyLog("application", "gamecenter_login_fail").Dispatch();
	}

	public static void GooglePlayAuthSuccess()
	{
		new JeopardyLog("application", "googleplay_login_success").Dispatch();
	}

	public static void GooglePlayAuthFailure()
	{
		new JeopardyLog("application", "googleplay_login_fail").Dispatch();
	}

	public static void FacebookAuthSuccess()
	{
		new JeopardyLog("application", "facebook_login_success").Dispatch();
	}

	public static void FacebookAuthFailure()
	{
		new JeopardyLog("application", "facebook_login_fail").Dispatch();
	}

	public static void GuestAuthFailure()
	{
		new JeopardyLog("application", "guest_login_fail").Dispatch();
	}

	public static void GuestAuthSuccess()
	{
		new JeopardyLog("application", "guest_login_success").Dispatch();
	}

	public static void FacebookConnect(string firstName, string lastName, string facebookId)
	{
		// first_name and name both get the formatted name. last_initial is the first character of
		// the last name, or empty when there is no last name.
		string nameToLog = TextFormatter.FirstNameLastInitial(firstName, lastName);

		string lastInitial = string.Empty;
		if (!string.IsNullOrEmpty(lastName))
		{
			lastInitial = lastName[0].ToString();
		}

		new JeopardyLog("application", "facebook_connect", new Dictionary<string, object>() {
			{ "facebook_id", facebookId },
			{ "first_name", nameToLog },
			{ "last_initial", lastInitial },
			{ "name", nameToLog }
		}).Dispatch();
	}

	public static void FacebookInviteProgress(int progress)
	{
		new JeopardyLog("achievement", "fb_invite_progress", new Dictionary<string, object>() {
			{ "amount", progress }
		}).Dispatch();
	}

	public static void FacebookInviteComplete(string rewardReference)
	{
		new JeopardyLog("achievement", "fb_invite_complete", new Dictionary<string, object>() {
			{ "reward_reference", rewardReference }
		}).Dispatch();
	}

	public static void ContentDownloadStart(string name, string identifier)
	{
		new JeopardyLog("application", "content_download_start", new Dictionary<string, object>() {
			{ "name", name },
			{ "identifier", identifier }
		}).Dispatch();
	}

	public static void ContentDownloadEnd(string name, string identifier, bool success)
	{
		new JeopardyLog("application", "content_download_end", new Dictionary<string, object>() {
			{ "name", name },
			{ "identifier", identifier },
			{ "success", success }
		}).Dispatch();
	}

	public static void ServerTimeLost()
	{
		new JeopardyLog("application", "server_time_lose").Dispatch();
	}

	public static void ServerTimeRegained()
	{
		new JeopardyLog("application", "server_time_regained").Dispatch();
	}

	public static void ApplicationInstall()
	{
		// The PlayerPrefs flag limits this to one application_install record for as long as the
		// stored prefs keep the "installed" key.
		if (!PlayerPrefs.HasKey("installed"))
		{
			PlayerPrefs.SetInt("installed", 1);
			new JeopardyLog("application", "application_install").Dispatch();
		}
	}

	public static void NewUser(AuthenticationStore.AuthenticationStatus authStatus)
	{
		// Logs only when authentication reports a newly created user. Any other status sends
		// nothing.
		if (authStatus != AuthenticationStore.AuthenticationStatus.SuccessfullyCreatedNewUser)
		{
			return;
		}
		new JeopardyLog("application", "new_user").Dispatch();
	}

	/// <summary>
	/// Sends at most one update_user per stored old id. The key is deleted right after logging, so
	/// later calls return early until something stores it again.
	/// </summary>
	public static void UpdateUser()
	{
		if (!PlayerPrefs.HasKey("old_user_id"))
		{
			return;
		}

		new JeopardyLog("application", "update_user", new Dictionary<string, object>() {
			{ "old_user_id", PlayerPrefs.GetString("old_user_id")} 
		}).Dispatch();

		PlayerPrefs.DeleteKey("old_user_id");
	}

	public static void UnhandledException(string message)
	{
		// The message text is logged as given, with no trimming or length limit applied here.
		new JeopardyLog("application", "application_crash_unhandled_exception", new Dictionary<string, object> {
			{ "message", message }
		}).Dispatch();
	}

	public static void MusicSettingToggled(bool status)
	{
		new JeopardyLog("ui", "music_toggle_button_click", new Dictionary<string, object>() {
			{ "music_status", status }
		}).Dispatch();
	}

	public static void SfxSettingToggled(bool status)
	{
		new JeopardyLog("ui", "sfx_toggle_button_click", new Dictionary<string, object>() {
			{ "sfx_status", status }
		}).Dispatch();
	}

	public static void ContactUsButtonClicked()
	{
		new JeopardyLog("ui", "contact_us_button_click").Dispatch();
	}

	public static void CollectibleInfoOverlayDismissed()
	{
		new JeopardyLog("ui", "collectible_info_button_dismiss").Dispatch();
	}

	public static void UpgradeAllCollectiblesButtonClicked()
	{
		new JeopardyLog("ui", "collectible_upgrade_all_button_clicked").Dispatch();
	}

	public static void VisitedLeaderboard(string leaderboardType, LeaderboardEntry entry, int? numEntries = null)
	{
		var dict = new Dictionary<string, object> {
			{ "rank", entry == null ? 0 : entry.Rank },
			{ "player_score", entry == null ? 0 : entry.Score },
			{ "type", leaderboardType }
		};

		// amount is added only when the caller supplies an entry count. A missing leaderboard
		// entry logs rank and score as 0.
		if (numEntries.HasValue)
		{
			dict.Add("amount", numEntries.Value);
		}

		new JeopardyLog("ui", "leaderboard_screen_enter", dict).Dispatch();
	}

	public static void WelcomeScreenAppeared()
	{
		if (!AchievementHelper.EligibleForGameFirstShowFinished())
		{
			return;
		}

		new JeopardyLog("ui", "welcome_screen_appear").Dispatch();
	}

	public static void PowerUpScreenAppeared()
	{
		new JeopardyLog("ui", "powerup_screen_appear").Dispatch();
	}

	public static void GooglePlayLoginButtonClickSettings()
	{
		new JeopardyLog("ui", "googleplay_login_button_click_settings").Dispatch();
	}

	public static void GooglePlayLogoutButtonClickSettings()
	{
		new JeopardyLog("ui", "googleplay_logout_button_click_settings").Dispatch();
	}

	public static void FbLoginButtonClickSettings()
	{
		new JeopardyLog("ui", "fb_login_button_click_settings").Dispatch();
	}

	public static void FbLogoutButtonClickSettings()
	{
		new JeopardyLog("ui", "fb_logout_button_click_settings").Dispatch();
	}

	public static void GameCenterLoginButtonClickSettings()
	{
		new JeopardyLog("ui", "gamecenter_login_button_click_settings").Dispatch();
	}

	public static void GameCenterLogoutButtonClickSettings()
	{
		new JeopardyLog("ui", "gamecenter_logout_button_click_settings").Dispatch();
	}

	public static void GooglePlayLoginButtonClickLeaderboards()
	{
		new JeopardyLog("ui", "googleplay_login_button_click_leaderboards").Dispatch();
	}

	public static void GameCenterLoginButtonClickLeaderboards()
	{
		new JeopardyLog("ui", "gamecenter_login_button_click_leaderboards").Dispatch();
	}

	public static void FbLoginButtonClickLeaderboards()
	{
		new JeopardyLog("ui", "fb_login_leaderboards").Dispatch();
	}

	public static void AccountConflictModalAppeared()
	{
		new JeopardyLog("ui", "account_conflict_modal").Dispatch();
	}

	public static void AccountConflictModalKeepCurrent()
	{
		new JeopardyLog("ui", "account_conflict_modal_keep_current").Dispatch();
	}

	public static void AccountConflictModalKeepOther()
	{
		new JeopardyLog("ui", "account_conflict_modal_keep_other").Dispatch();
	}

	public static void OfflineConflictModalAppear()
	{
		new JeopardyLog("ui", "offline_conflict_modal_appear").Dispatch();
	}

	public static void OfflineConflictModalKeepCurrent()
	{
		new JeopardyLog("ui", "offline_conflict_modal_keep_current").Dispatch();
	}

	public static void OfflineConflictModalKeepOther()
	{
		new JeopardyLog("ui", "offline_conflict_modal_keep_other").Dispatch();
	}

	public static void LogoutFailure(string credentialType)
	{
		// Only the three credential strings "facebook", "game_center" and "play_games" produce
		// records. Any other value, including null, logs nothing. The matching success and login
		// methods below use the same three strings.
		switch (credentialType)
		{
			case "facebook":
				new JeopardyLog("application", "fb_logout_failure").Dispatch();
				break;
			case "game_center":
				new JeopardyLog("application", "gamecenter_logout_failure").Dispatch();
				break;
			case "play_games":
				new JeopardyLog("application", "googleplay_logout_failure").Dispatch();
				break;
		}
	}

	public static void LogoutSuccess(string credentialType)
	{
		switch (credentialType)
		{
			case "facebook":
				new JeopardyLog("application", "fb_logout_success").Dispatch();
				break;
			case "game_center":
				new JeopardyLog("application", "gamecenter_logout_success").Dispatch();
				break;
			case "play_games":
				new JeopardyLog("application", "googleplay_logout_success").Dispatch();
				break;
		}
	}

	public static void LoginFailure(string credentialType)
	{
		// Login results are forwarded to the per-service auth methods above. A guest login has no
		// case here and must call GuestAuthFailure or GuestAuthSuccess directly.
		switch (credentialType)
		{
			case "facebook":
				FacebookAuthFailure();
				break;
			case "game_center":
				GameCenterAuthFailure();
				break;
			case "play_games":
				GooglePlayAuthFailure();
				break;
		}
	}

	public static void LoginSuccess(string credentialType)
	{
		switch (credentialType)
		{
			case "facebook":
				FacebookAuthSuccess();
				break;
			case "game_center":
				GameCenterAuthSuccess();
				break;
			case "play_games":
				GooglePlayAuthSuccess();
				break;
		}
	}

	public static void AccountConflictModalConfirmation(bool confirmed)
	{
		// The bool is logged as the text "yes" or "no" under "type".
		new JeopardyLog("ui", "account_conflict_modal_confirmation", new Dictionary<string, object>()
        {
            { "type", confirmed ? "yes" : "no" }
        }).Dispatch();
	}

	public static void OfflineConflictModalConfirmation(bool confirmed)
	{
		new JeopardyLog("ui", "offline_conflict_modal_confirmation", new Dictionary<string, object>()
        {
            { "type", confirmed ? "yes" : "no" }
        }).Dispatch();
	}

	public static void WinStreakInfoButtonClick()
	{
		new JeopardyLog("ui", "win_streak_info_button_click").Dispatch();
	}

	public static void WinStreakSaverAppear()
	{
		new JeopardyLog("ui", "win_streak_saver_appear", new Dictionary<string, object>()
        {
            { "game_id", gameId }
        }).Dispatch();
	}

	public static void WinStreakSaverConfirm()
	{
		new JeopardyLog("ui", "win_streak_saver_confirm", new Dictionary<string, object>()
        {
            { "game_id", gameId }
        }).Dispatch();
	}

	public static void WinStreakSaverDecline()
	{
		new JeopardyLog("ui", "win_streak_saver_decline", new Dictionary<string, object>()
        {
            { "game_id", gameId }
        }).Dispatch();
	}

	/// <summary>
	/// The UI counterpart of WinStreakSaverPurchase for a player who can't pay. The cost is logged
	/// as amount.
	/// </summary>
	public static void WinStreakSaverCantAfford(Stage stage, int cost)
	{
		new JeopardyLog("ui", "not_enough_hard_currency_win_streak_saver", new Dictionary<string, object>()
        {
            { "game_id", gameId },
            { "amount", cost },
            { "item", "hard_currency" },
            { "source_sink", stage.Reference }
        }).Dispatch();
	}

	public static void WinStreakSaverPurchase(Stage stage, int cost)
	{
		// A hard-currency debit for the streak saver, with the stage reference as its source.
		Transaction("win_streak_saver_hard_currency_spend", "hard_currency", cost,
			stage.Reference, false, new Dictionary<string, object>() { { "game_id", gameId } });
	}

	public static void StageMasteryComplete(string stageReference, int tier, int requiredAmount)
	{
		new JeopardyLog("stage_mastery", "stage_mastery_complete", new Dictionary<string, object>()
		{
			{"tier", tier},
			{"amount", requiredAmount},
			{"stage_reference", stageReference}
		}).Dispatch();
	}

	/// <summary>
	/// Unlike the complete record, progress is tied to the current game and reports the points
	/// earned toward the tier.
	/// </summary>
	public static void StageMasteryProgress(string stageReference, int tier, int requiredAmount, int progress)
	{
		new JeopardyLog("stage_mastery", "stage_mastery_progress", new Dictionary<string, object>()
		{
			{"tier", tier},
			{"game_id", gameId},
			{"points_earned", progress},
			{"amount", requiredAmount},
			{"stage_reference", stageReference}
		}).Dispatch();
	}

	public static void StageMasteryInfoButtonClick(Stage stage)
	{
		// The number of mastery tiers completed is logged as amount. The tier value is looked up
		// at that index, capped to the last one. Example: with 3 tier values and 5 completed,
		// index 2 is used. With 0 completed, index 0 is used.
		int masteryTier = stage.Stats.MasteryTierCompleted;

		new JeopardyLog("ui", "stage_mastery_info_button_click", new Dictionary<string, object>()
		{
			{"stage_reference", stage.Reference},
			{"amount", masteryTier},
			{"tier", stage.MasteryTierValues[Math.Min(masteryTier, stage.MasteryTierValues.Length - 1)]},
		}).Dispatch();
	}

	public static void FacebookFriendsCountLog(int friendsCount)
	{
		new JeopardyLog("application", "fb_friends", new Dictionary<string, object>()
		{
			{"amount", friendsCount}
		}).Dispatch();
	}

	// Ad Events

	public static void EndGameAdLoadStart()
	{
		// Each load attempt gets a new ad id. The failure, complete, appear and disappear events
		// for that load log the same id.
		adId = Guid.NewGuid().ToString();

		new JeopardyLog("application", "end_game_ad_load", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId}
		}).Dispatch();
	}

	public static void EndGameAdLoadFailed(string location)
	{
		new JeopardyLog("application", "end_game_ad_load_failed", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId},
			{"location", location}
		}).Dispatch();
		// Clearing after a failed load means later ad events log a null id until a new load or
		// rewarded button click sets one.
		adId = null;
	}

	public static void EndGameAdLoadComplete()
	{
		new JeopardyLog("application", "end_game_ad_load_complete", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId}
		}).Dispatch();
	}

	public static void EndGameAdContinueButtonClick(string location)
	{
		new JeopardyLog("ui", "end_game_ad_continue_button_click", new Dictionary<string, object>()
		{
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
	}

	public static void EndGameAdFailsafeScreenShow(string location)
	{
		new JeopardyLog("ui", "end_game_ad_failsafe_screen_show", new Dictionary<string, object>()
		{
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
	}

	public static void EndGameAdOpeningCallback(string location)
	{
		new JeopardyLog("ui", "end_game_ad_opening_callback", new Dictionary<string, object>()
		{
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
	}

	public static void EndGameAdAppearFailed(string location)
	{
		new JeopardyLog("ui", "end_game_ad_appear_failed", new Dictionary<string, object>()
		{
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
	}

	public static void EndGameAdAppear(string location)
	{
		new JeopardyLog("ui", "end_game_ad_appear", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId},
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
	}

	public static void EndGameAdDisappear(string location)
	{
		new JeopardyLog("ui", "end_game_ad_disappear", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId},
			{"game_id", gameId},
			{"location", location}
		}).Dispatch();
		// The disappear event is the last one that carries this ad's id.
		adId = null;
	}

	public static void RewardedAdCurrencyCollect(string itemReference, int quantity)
	{
		Transaction("ads_rewarded_currency_collect", itemReference, quantity, "lobby_rewarded_ads", true);
	}

	/// <summary>
	/// A rewarded ad gets its own id, which replaces any end-game ad id still set. game_id and
	/// source_sink are added only when they are non-null, so lobby clicks after LobbyScreenEnter
	/// carry no game id.
	/// </summary>
	public static void RewardedAdButtonClick(string location, string sourceSink = null)
	{
		adId = Guid.NewGuid().ToString();
		var dict = new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId},
			{"location", location}
		};
		if (gameId != null)
		{
			dict.Add("game_id", gameId);
		}
		if (sourceSink != null)
		{
			dict.Add("source_sink", sourceSink);
		}
		new JeopardyLog("ui", "rewarded_ads_button_click", dict).Dispatch();
	}

	public static void RewardedAdComplete(string location)
	{
		new JeopardyLog("ui", "rewarded_ads_complete", new Dictionary<string, object>()
		{
			{"velrilix_ad_id", adId},
			{"location", location}
		}).Dispatch();
	}

	public static void ReviewPromptAppear(string trigger, string sourceSink)
	{
		new JeopardyLog("ui", "review_popup_appear", new Dictionary<string, object> {
			{ "trigger", trigger }, {"source_sink", sourceSink}
		}).Dispatch();
	}

	public static void ReviewPromptChoice(string choiceName, string trigger, string sourceSink)
	{
		new JeopardyLog("ui", "review_popup_choice_made", new Dictionary<string, object> {
			{ "trigger", trigger }, {"source_sink", sourceSink}, {"choice_name", choiceName}
		}).Dispatch();
	}

	// Goal Events

	public static void GoalRewardReceive(string rewardItemRef, long rewardItemQuantity, string goalRef,
		string goalStartDate)
	{
		// The goal's start date is stored under "receive_type", and the goal reference is the
		// source_sink.
		Transaction("goal_reward_receive", rewardItemRef, rewardItemQuantity, goalRef, true,
			new Dictionary<string, object>() {{"receive_type", goalStartDate}});
	}

	/// <summary>
	/// The goal methods below share the same name, start-date and stage keys. Only the meaning of
	/// "amount" changes: requirement, progress step, games played or final progress. Only the
	/// progress event carries game_id.
	/// </summary>
	public static void GoalReceive(string goalRef, string startDate, int progressRequirement, string stageRef)
	{
		new JeopardyLog("goals", "goal_receive", new Dictionary<string, object>()
		{
			{"name", goalRef},
			{"receive_type", startDate},
			{"amount", progressRequirement},
			{"stage_reference", stageRef}
		}).Dispatch();
	}

	public static void GoalProgress(string goalRef, string startDate, int amountProgressed, string stageRef)
	{
		new JeopardyLog("goals", "goal_progress", new Dictionary<string, object>()
		{
			{"name", goalRef},
			{"receive_type", startDate},
			{"game_id", gameId},
			{"amount", amountProgressed},
			{"stage_reference", stageRef}
		}).Dispatch();
	}

	public static void GoalComplete(string goalRef, string startDate, int gamesPlayedToComplete, string stageRef)
	{
		new JeopardyLog("goals", "goal_complete", new Dictionary<string, object>()
		{
			{"name", goalRef},
			{"receive_type", startDate},
			{"amount", gamesPlayedToComplete},
			{"stage_reference", stageRef}
		}).Dispatch();
	}

	public static void GoalEnd(string goalRef, string startDate, int finalProgressAtExpiry, string stageRef)
	{
		new JeopardyLog("goals", "goal_end", new Dictionary<string, object>()
		{
			{"name", goalRef},
			{"receive_type", startDate},
			{"amount", finalProgressAtExpiry},
			{"stage_reference", stageRef}
		}).Dispatch();
	}

	// Challenge Send Reward Events

	public static void ChallengeSendRewardReceive(int hardCurrencyRewardAmount)
	{
		// A credit of hard currency with the fixed source "challenge_friend".
		Transaction("challenge_send_reward_receive", "hard_currency", hardCurrencyRewardAmount, "challenge_friend", true);
	}
    
    public static void LevelCarouselDismiss()
    {
		new JeopardyLog("ui", "level_carousel_dismiss").Dispatch();
    }

	// Event Screen And Banner Events

	public static void EventsCarouselEnter()
	{
		new JeopardyLog("ui", "events_carousel_enter").Dispatch();
	}

	public static void LobbyEventBannerClick(string eventLoggingReference)
	{
		new JeopardyLog("ui", "lobby_event_banner_click", new Dictionary<string, object>()
		{
			{"source_sink", eventLoggingReference}
		}).Dispatch();
	}

	// Event FTUEs

	public static void EventRoomFTUEAppear(string eventLoggingReference, string roundOrViewReference)
	{
		new JeopardyLog("ui_ftue", "event_room_ftue_appear", new Dictionary<string, object>()
		{
			{"round_reference", roundOrViewReference},
			{"source_sink", eventLoggingReference}
		}).Dispatch();
	}

	//Achievement rewards logging

	public static void AchievementRewards(Achievement achievement)
	{
		// Logs one credit per item reward of the achievement; other reward models are skipped.
		// amount_before_event is the stored quantity minus the reward, which assumes the item
		// store already includes the reward. Example: 30 held after a reward of 10 gives 20.
		var rewards = achievement.Reward;

		foreach (var reward in rewards)
		{
			if (reward.RewardModel != Reward.Model.Item)
			{
				continue;
			}

			var currentItemAmount = PlayerItemStore.Get(reward.RewardReference).Quantity;

			Transaction("achievement_reward_receive", reward.RewardReference, reward.Quantity,
				achievement.Reference, true, new Dictionary<string, object>()
				{
					{"amount_before_event", currentItemAmount - reward.Quantity}
				});
		}
	}

	public void InitializeSingleton() { }

	/// <summary>
	/// Builds the shared payload for clue events: round, category, subject, question, wager, stage
	/// and clue type, plus scores through AddScores. clue_num comes from the result when one is
	/// given, and otherwise from the model's current question number. The caller adds
	/// event-specific keys and dispatches.
	/// </summary>
	private static JeopardyLog QuestionLog(string eventName, Logic model, string stageReference, string clueType, AnswerQuestionResult? result = null, bool useTotalWinnings = true)
	{
		return new JeopardyLog("core_game", eventName, new Dictionary<string, object>() {
			{ "game_id", gameId },
			{ "round_reference", model.CurrentRoundType.ToString() },
			{ "category_reference", model.SelectedCategory.Reference },
			{ "subject_reference", model.SelectedQuestion.Subject },
			{ "question_reference", model.SelectedQuestion.Reference },
			{ "question_price", model.CurrentWager },
			{ "stage_reference", stageReference },
			{ "clue_type", clueType },
			{ "clue_num", result == null ? model.CurrentQuestionNumber : result.Value.QuestionNumber }
		}).AddScores(model, useTotalWinnings);
	}

	/// <summary>
	/// Returns the logging reference of the active event on this stage that finishes last. The list
	/// is sorted by Finish, ascending, and the last element is taken. With no active events, it
	/// returns the stage reference unchanged.
	/// </summary>
	private static string GetSourceForPotentialEventStage(string stageReference)
	{
		List<Model.Event> activeEvents = EventStore.Get("Stage", stageReference, Model.EventType.Active);
		if (activeEvents != null && activeEvents.Count > 0)
		{
			activeEvents.Sort((first, second) => first.Finish.CompareTo(second.Finish));
			return activeEvents.Last().LoggingReference();
		}

		return stageReference;
	}

	/// <summary>
	/// A leaderboard payout is logged as a credit. The id, type and final rank are extra keys.
	/// </summary>
	private static void LeaderboardReward(int leaderboardId, string leaderboardType, string source, string itemReference, int quantity, int rank)
	{
		Transaction("leaderboard_reward_claim", itemReference, quantity, source, true, new Dictionary<string, object>() {
			{ "leaderboard_id", leaderboardId },
			{ "leaderboard_type", leaderboardType },
			{ "rank", rank }
		});
	}

	/// <summary>
	/// Wraps two analytics event objects so that every key goes to both and one Dispatch sends
	/// both. Builder methods return this, so keys can be chained before Dispatch.
	/// </summary>
	private class JeopardyLog
	{
		private AmazonMobileAnalyticsEvent amazonMobileAnalyticsLog;
		private AnalogEvent analogEvent;

		/// <summary>
		/// A record with no payload still gets its category and event-type keys from the main
		/// constructor.
		/// </summary>
		public JeopardyLog(string eventType, string eventName) : this(eventType, eventName, new Dictionary<string, object>()) { }

		public JeopardyLog(string eventType, string eventName, Dictionary<string, object> eventData)
		{
			// The name is given to the first event object at construction. The second object gets
			// it only as the "event_type" key below.
			amazonMobileAnalyticsLog = new AmazonMobileAnalyticsEvent(eventName);
			analogEvent = new AnalogEvent();

			// Payload keys are added first, then the category keys.
			foreach (var pair in eventData)
			{
				EventData(pair.Key, pair.Value);
			}

			amazonMobileAnalyticsLog.EventData("event_category", eventType);

			analogEvent.EventData("event_category", eventType);
			analogEvent.EventData("event_type", eventName);
		}

		/// <summary>
		/// Logs the current player's score and each AI opponent's score, numbered by seat index
		/// plus one as in StartGame. useTotalWinnings picks TotalWinnings or Winnings for all of
		/// them together.
		/// </summary>
		public JeopardyLog AddScores(Logic model, bool useTotalWinnings = true)
		{
			EventData("player_score", useTotalWinnings ? model.CurrentPlayer.TotalWinnings : model.CurrentPlayer.Winnings);

			for (var i = 0; i < model.Players.Count; i++)
			{
				GamePlayer player = model.Players[i];
				if (player.AI)
				{
					EventData("opponent_" + (i + 1) + "_score", useTotalWinnings ? player.TotalWinnings : player.Winnings);
				}
			}

			return this;
		}

		/// <summary>
		/// Each AI gets a daily-double flag from its last turn. The doubler key is added only when
		/// the doubler was used, and it holds the score change before multipliers rather than a
		/// flag.
		/// </summary>
		public JeopardyLog AddOpponentDailyAndPointDoubleStatuses(Logic model)
		{
			for (var i = 0; i < model.Players.Count; i++)
			{
				GamePlayer player = model.Players[i];
				if (player.AI)
				{
					EventData("opponent_" + (i + 1) + "_get_dailydouble", player.LastTurnInfo.UsedDailyDouble);

					if (player.LastTurnInfo.UsedPointDoubler)
					{
						EventData("opponent_" + (i + 1) + "_use_doubler", player.LastTurnInfo.ScoreChangeBeforeMultipliers);
					}
				}
			}

			return this;
		}

		/// <summary>
		/// Both sends get the current context overrides, read at dispatch time rather than at
		/// construction.
		/// </summary>
		public void Dispatch()
		{
			if (Disabled)
			{
				return;
			}

			amazonMobileAnalyticsLog.Dispatch(contextDataOverrides);
			analogEvent.Dispatch(contextDataOverrides);
		}

		/// <summary>
		/// Each key is written to both objects in the same order, so the two records carry the same
		/// payload.
		/// </summary>
		public JeopardyLog EventData(string key, object val)
		{
			amazonMobileAnalyticsLog.EventData(key, val);
			analogEvent.EventData(key, val);
			return this;
		}
	}

	/// <summary>
	/// Logs application_open once when the singleton starts, and subscribes to achievement
	/// progress. OnDestroy undoes the subscription.
	/// </summary>
	private void Start()
	{
		new JeopardyLog("application", "application_open").Dispatch();

		AchievementHelper.OnAddProgress += AchievementProgress;
	}

	/// <summary>
	/// Sends one progress record per report, then checks the stored achievement's completion state.
	/// Because the check reads the stored state, a progress report for an achievement that is
	/// already marked completed also sends achievement_complete.
	/// </summary>
	private static void AchievementProgress(List<AchievementProgress> achievementProgresses)
	{
		foreach (AchievementProgress achievementProgress in achievementProgresses)
		{
			PlayerAchievement achievement = PlayerAchievementStore.Get(achievementProgress.Reference);
			new JeopardyLog("achievement", "achievement_progress",
				new Dictionary<string, object> {
					{ "name", achievementProgress.Reference },
					{ "amount", achievementProgress.Progress }
				}).Dispatch();

			if (achievement.Completed)
			{
				new JeopardyLog("achievement", "achievement_complete",
					new Dictionary<string, object> { { "name", achievementProgress.Reference } }).Dispatch();
			}
		}
	}

	/// <summary>
	/// Gaining focus logs a resume and resumes the analytics session. Losing focus only pauses the
	/// session, with no record.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		if (focus)
		{
			new JeopardyLog("application", "application_resume").Dispatch();

			AmazonMobileAnalytics.Instance.ResumeSession();
		}
		else
		{
			AmazonMobileAnalytics.Instance.PauseSession();
		}
	}

	private void OnApplicationQuit()
	{
		// A quit record is queued through the usual dispatch, subject to Disabled like any other.
		new JeopardyLog("application", "application_quit").Dispatch();
	}

	private void OnDestroy()
	{
		// Removes the handler added in Start, so the static event no longer calls this logger
		// after the object is destroyed.
		AchievementHelper.OnAddProgress -= AchievementProgress;
	}
}
