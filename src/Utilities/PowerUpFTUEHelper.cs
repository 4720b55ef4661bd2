/*
 * Decides when power-up tutorials show: pregame only when not eligible for the first-use
 * achievement and the power-up is unseen; in game only when eligible, from question 3 by default,
 * outside Daily Double and Final Jeopardy, with a power-up held.
 */
using Game;
using Model;

namespace Utilities
{
	public static class PowerUpFTUEHelper
	{
		public static int QuestionThresholdForInGamePowerUpFTUE {
			get {
				return SettingsStore.GetInt("question_number_to_show_powerup_ftue", 3);
			}
		}

		public static bool ShouldShowPregamePowerUpFTUEForPowerUp(PowerUpType powerUp)
		{
			return !AchievementHelper.EligibleForPowerupsFirstUse() && powerUp.IsUnseen();
		}

		public static bool ShouldShowInGamePowerUpFTUE(Logic logic)
		{
			if(!AchievementHelper.EligibleForPowerupsFirstUse()) return false;
			if(logic.CurrentQuestionNumber < QuestionThresholdForInGamePowerUpFTUE) return false;
			if(logic.InDailyDoubleMode || logic.InFinalJeopardy || logic.PowerUps.Count <= 0) return false;
			return true;
		}
	}
}
