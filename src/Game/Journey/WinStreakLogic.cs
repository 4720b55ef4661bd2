/*
 * Win-streak rules for one game. Enabled asks WinStreakStore whether the played and last unlocked
 * stages qualify. CanBeSaved returns false when the rules are disabled, and otherwise leaves the
 * decision to WinStreakSaver, passing the result and the streak the game began with.
 */
using Model;
using Utilities;

namespace Game.Journey
{
	public class WinStreakLogic : IWinStreakLogic
	{
		private readonly User user;
		private readonly Stage stage;
		private readonly Stage lastUnlockedStage;
		private readonly int initialWinStreak;
		public WinStreakLogic(User user, Stage stage, Stage lastUnlockedStage, int initialWinStreak)
		{
			this.user = user;
			this.stage = stage;
			this.lastUnlockedStage = lastUnlockedStage;
			this.initialWinStreak = initialWinStreak;
		}

		public bool Enabled
		{
			get
			{
				return WinStreakStore.EligibleForWinStreak(stage, lastUnlockedStage);
			}
		}
		
		public bool CanBeSaved(bool playerWon)
		{
			if (!this.Enabled) {
				return false;
			}

			return WinStreakSaver.ShouldShow(user, playerWon, stage, lastUnlockedStage, initialWinStreak);
		}
	}
}
