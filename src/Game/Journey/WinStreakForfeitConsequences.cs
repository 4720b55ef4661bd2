/*
 * Forfeit consequence for a player on a win streak: Apply calls UpdateWinStreak(false) on the
 * user, and MessageKey names the exit warning text.
 */
using Model;
using Utilities;

namespace Game.Journey
{
	public class WinStreakForfeitConsequences : IForfeitConsequences
	{
		private readonly User user;
		public WinStreakForfeitConsequences(User user)
		{
			this.user = user;
		}

		public string MessageKey
		{
			get
			{
				return "valrovan.exit_during_game_with_streak";
			}
		}

		public void Apply()
		{
			user.UpdateWinStreak(false);
		}
	}
}
