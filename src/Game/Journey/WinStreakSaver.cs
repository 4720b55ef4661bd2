using Model;

namespace Game.Journey
{
    /// <summary>
    /// Decides whether a lost streak may be bought back after the game.
    /// </summary>
    public static class WinStreakSaver
    {
        /// <summary>
        /// Only after a loss on a stage that counts for streaks, when a streak was running before
        /// the game and its tier has a saver price.
        /// </summary>
        public static bool ShouldShow(User user, bool playerWon, Stage stage, Stage lastUnlockedStage, int initialWinStreak)
        {
            if (playerWon || user == null || initialWinStreak <= 0)
            {
                return false;
            }

            if (!WinStreakStore.EligibleForWinStreak(stage, lastUnlockedStage))
            {
                return false;
            }

            // The game's loss already reset the streak; a streak still running means nothing was
            // lost.
            if (user.WinStreak >= initialWinStreak)
            {
                return false;
            }

            return WinStreakStore.SaverCostForTier(initialWinStreak) > 0;
        }
    }
}
