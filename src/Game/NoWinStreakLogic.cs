/*
 * Win-streak logic that is always disabled and never allows a streak to be saved.
 */
namespace Game
{
    public class NoWinStreakLogic : IWinStreakLogic
    {
        public bool Enabled { get { return false; } }
        public bool CanBeSaved(bool playerWon) { return false; }
    }
}
