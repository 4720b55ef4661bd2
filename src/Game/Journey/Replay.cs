/*
 * Replay is refused while the user is eligible for the game-tutorial-finished achievement. It is
 * allowed when no non-special stage matches the user's level, and otherwise only from that stage.
 */
using Utilities;

namespace Game.Journey
{
	public static class Replay
	{
		public static bool Allowed(Model.User user, Model.Stage lastUnlockedStage)
		{
			if (AchievementHelper.EligibleForGameTutorialFinished()) {
				return false;
			}
			var minLevelStage = StageStore.NonSpecialStageWithLevelRequirement(user.Level);
			if (minLevelStage == null) {
				// no valid stages? let them replay whatever they want
                return true;
			}
			var isMinLevelStage = minLevelStage.Reference == lastUnlockedStage.Reference;
			return isMinLevelStage;
		}
	}
}
