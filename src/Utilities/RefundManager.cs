using UnityEngine;
using Model;

namespace Utilities
{
	/// <summary>
	/// If the player leaves the game, we refund their DoubleJeopardy/PowerUp costs. If they come back, we should take away the refunds.
	/// </summary>
	public static class RefundManager
	{
        private const string SOFT_CURRENCY_SPENT = "softCurrencySpent";
        private const string HARD_CURRENCY_SPENT = "hardCurrencySpent";
        private const string PLAYER_PAUSED = "playerPaused";

		/// <summary>
		/// This will determine if we should record the cost of the item to be refunded later
		/// </summary>
		public static void RecordCharge(GameCost cost)
		{
			switch(cost.ItemReference)
			{
				case "soft_currency":
					RecordSoftCurrencySpent(cost.Amount);
				break;
				case "hard_currency":
					RecordHardCurrencySpent(cost.Amount);
				break;
			}
		}

		public static void RecordSoftCurrencySpent(int amount)
		{
			// Adds to the running total, so several charges in one game build up until Reset.
			int spent = (RefundManager.BankedSoftCurrency() + amount);
			JPlayerPrefs.SetInt(SOFT_CURRENCY_SPENT, spent);
		}

		public static void RecordHardCurrencySpent(int amount)
		{
			int spent = (RefundManager.BankedHardCurrency() + amount);
			JPlayerPrefs.SetInt(HARD_CURRENCY_SPENT, spent);
		}

		public static void RecordPlayerPaused()
		{
			JPlayerPrefs.SetInt(PLAYER_PAUSED, 1);
		}

		public static void RecordPlayerResumed()
		{
			JPlayerPrefs.SetInt(PLAYER_PAUSED, 0);
		}

		/// <summary>
		/// The amount of soft currency that we will give back to the player if they decide to leave
		/// </summary>
		public static int BankedSoftCurrency()
		{
			return JPlayerPrefs.GetInt(SOFT_CURRENCY_SPENT, 0);
		}

		/// <summary>
		/// The amount of hard currency that we will give back to the player if they decide to leave
		/// </summary>
		public static int BankedHardCurrency()
		{
			return JPlayerPrefs.GetInt(HARD_CURRENCY_SPENT, 0);
		}

		/// <summary>
		/// Returns true if we have reimbursement pending for currency the player has spent
		/// </summary>
		public static bool HasPendingReimbursement()
		{
			// While paused, the banked amounts are kept but not paid out, so a player who may
			// return is not refunded.
			bool paused = JPlayerPrefs.GetInt(PLAYER_PAUSED, 0) == 1;
			if(paused) { return false; }

			bool hasBanked = (RefundManager.BankedSoftCurrency() + RefundManager.BankedHardCurrency() > 0);
			if(!hasBanked) { return false; }

			return true;
		}

		public static void Reset()
		{
			JPlayerPrefs.SetInt(HARD_CURRENCY_SPENT, 0);
			JPlayerPrefs.SetInt(SOFT_CURRENCY_SPENT, 0);
			JPlayerPrefs.SetInt(PLAYER_PAUSED, 0);
		}

		/// <summary>
		/// Call this function to give back the currency the player has spent on double jeopardy or powerups. Returns true if we gave back any currency
		/// </summary>
		public static bool Reimburse()
		{
			if(!HasPendingReimbursement()) { return false; }

			PlayerItemStore.Get("hard_currency").Grant(BankedHardCurrency());
			PlayerItemStore.Get("soft_currency").Grant(BankedSoftCurrency());
			// Clears the totals after granting, so the same spend cannot be refunded twice.
			Reset();
			return true;
		}
	}
}
