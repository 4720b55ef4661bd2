/*
 * Defines the contracts that a game mode is built from. IMode gathers the per-mode objects:
 * rewards, category fetching, player sorting, charging, logging, results messages, win streaks,
 * forfeit consequences, AI strategy and theme. It also carries question value tables and feature
 * switches. ILogger extends IModelSubscriber, so every logger also receives the game events, each
 * passed the Logic model. AddSubscribers gets that same model, which gives a mode its hook for
 * attaching such subscribers.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;
using View;

namespace Game
{
	/// <summary>
	/// Three sources a collectible grant can come from. With no explicit values, AnsweredQuestion
	/// is 0 and is the default.
	/// </summary>
	public enum CollectibleGrantSource
	{
		AnsweredQuestion,
		PowerUp,
		PowerUpBonus,
	}

	public interface IAIStrategy
	{
		void Assign();
		/// <summary>
		/// Receives an int array of question values and the current round. Returns a list with one
		/// AIPlayerMoveResult entry per move the implementation records.
		/// </summary>
		List<AIPlayerMoveResult> TakePlayerTurns(int[] questionValues, Round currentRound);
	}

	public interface IForfeitConsequences
	{
		string MessageKey { get; }
		void Apply();
	}

	public interface IGameCategoryFetcher
	{
		/// <summary>
		/// oldCategories is optional and defaults to null. An implementation can then build a fresh
		/// set or work from a previous one.
		/// </summary>
		CategoriesByRound Populate(CategoriesByRound oldCategories = null);
	}

	public interface IGameCharger
	{
		GameCost Cost { get; }
		/// <summary>
		/// Exposed beside Cost, so callers can get a GameCost that implementations keep non-zero
		/// even when Cost itself may be zero.
		/// </summary>
		GameCost NonZeroCost { get; }
		void Charge(Model.User user);
	}

	public interface IGamePlayerSorter
	{
		List<GamePlayer> Sort(List<GamePlayer> players);
	}

	/// <summary>
	/// Because ILogger inherits IModelSubscriber, an implementation must also provide all nine
	/// model event handlers along with the logging calls below.
	/// </summary>
	public interface ILogger : IModelSubscriber
	{
		void ChargeForGame(GameCost cost);
		void ShuffleCategories(Logic model, int cost, bool afforded);
		void ShuffleFinalJeopardy(Logic model, int cost, bool afforded);
		void RespinPowerup(Model.PowerUp oldPowerUp, int cost, int rank, string rewardReference = null);
		void RespinPowerupAdVisible();
		void RespinPowerupAdButtonClick();
		void ShuffleCategoriesAdVisible(Logic.RoundType round);
		void ShuffleCategoriesAdButtonClick(Logic.RoundType round);
		void ShuffleCategoriesAdComplete(Logic.RoundType round);
		void GetPowerUp(Logic model, Model.PowerUp powerUp, string method, int rank, string rewardReference = null);
		void PowerupRespinWithoutEnoughHardCurrency(Model.PowerUp powerUp, int cost, int rank, string bonusPowerUpReference = null);
		void StartRound(Logic model);
		void StartClueChoose(Logic model);
		void StartGame(Logic model);
		void ImpulseStoreProductClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context);
		void ImpulseStoreProductPurchaseButtonClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context);
		void ImpulseStoreProductPurchaseCancelButtonClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context);
		void ImpulsePurchaseIapAmountClaim(Logic model, Model.MailboxMessage message, ImpulsePurchaseModal.PurchaseContext context);
		void LevelUp(Logic model, int oldLevel, int newLevel);
		void GoToStoreInsteadOfReplayButtonClicked();
	}

	/// <summary>
	/// Every mode-specific behaviour is reached through these members, so a new mode supplies one
	/// implementation of each collaborator interface.
	/// </summary>
	public interface IMode
	{
		Rewards Rewards { get; }
		IGameCategoryFetcher CategoryFetcher { get; }
		IGamePlayerSorter PlayerSorter { get; }
		IGameCharger Charger { get; }
		ILogger Logger { get; }
		IResultsMessageMaker ResultsMessageMaker { get; }
		IWinStreakLogic WinStreaks { get; }
		IForfeitConsequences ForfeitConsequences { get; }
		List<Model.PowerUp> PowerUps { get; }
		bool Replayable { get; }
		bool ShuffleActive { get; }
		bool IncentivizedAds { get; }
		bool SendChallengeOnGameEnd { get; }
		int MinLevelToShowAds { get; }
		/// <summary>
		/// These two arrays hold separate question value tables for the two main rounds, each an
		/// int array.
		/// </summary>
		int[] JeopardyQuestionValues { get; }
		int[] DoubleJeopardyQuestionValues { get; }
		string GetResultsSoundEvent(bool playerWon);
		/// <summary>
		/// The strategy is chosen from the current player list, so the result can depend on who is
		/// playing.
		/// </summary>
		IAIStrategy GetAIStrategy(List<GamePlayer> players);
		FinalResultsDataBuilder AugmentFinalResultsData(FinalResultsDataBuilder builder);
		void AddSubscribers(Logic model);
		void BackToLobbyFromFinalResults();
		IGameTheme CreateTheme();
	}

	/// <summary>
	/// Every handler except the category and power-up ones takes the Logic model and an
	/// AnswerQuestionResult or nothing more. ChooseClue also gets the selected category, and
	/// UsePowerUp gets the power-up type.
	/// </summary>
	public interface IModelSubscriber
	{
		void UsePowerUp(Logic model, PowerUpType usedPowerUp);
		void ChooseClue(Logic model, Model.Category selectedCategory);
		void AnswerComplete(Logic model, AnswerQuestionResult result);
		void AnswerCompleteBeforeResetForNextClue(Logic model, AnswerQuestionResult result);
		void AnswerTimeout(Logic model, AnswerQuestionResult result);
		void AnswerPass(Logic model, AnswerQuestionResult result);
		void TransitionToNextRound(Logic model);
		void EndClueWager(Logic model);
		void EndGame(Logic model);
	}

	/// <summary>
	/// Each method maps a player's rank and score to a string for one stage of the results flow.
	/// </summary>
	public interface IResultsMessageMaker
	{
		string AfterJeopardyRound(int playerRank, int playerScore);
		string AfterDoubleJeopardyGoingToFinal(int playerRank, int playerScore);
		string BeforeRewardsAfterDoubleJeopardy(int playerRank, int playerScore);
		string BeforeRewardsAfterFinalJeopardy(int playerRank, int playerScore);
		string VeryEndOfGameAfterDoubleJeopardy(int playerRank, int playerScore);
		string VeryEndOfGameAfterFinalJeopardy(int playerRank, int playerScore);
	}

	/// <summary>
	/// Only the currency amounts depend on rank and score. The multiplier, collectible settings and
	/// XP take no input.
	/// </summary>
	public interface IRewardAmounts
	{
		float RewardMultiplier();
		bool DropsCollectibles();
		int CollectibleLevel();
		int CollectibleQuantity();
		int SoftCurrencyQuantity(int playerRank, int playerScore);
		int HardCurrencyQuantity(int playerRank, int playerScore);
		int XPQuantity();
	}

	public interface IShuffleParameters
	{
		int BaseCost { get; }
		string FtueAchievementType { get; }
		string AchievementAction { get; }
	}

	/// <summary>
	/// CanBeSaved receives whether the player won, so the answer can differ between wins and
	/// losses.
	/// </summary>
	public interface IWinStreakLogic
	{
		bool Enabled { get; }
		bool CanBeSaved(bool playerWon);
	}
}
