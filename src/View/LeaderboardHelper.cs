/*
 * Turns the leaderboard load state into one UI action.
 */
using Model;

namespace View
{
  public static class LeaderboardHelper
  {
    /// <summary>
    /// Checks run in order. Missing data gives Offline when offline, or FailedToLoad when not
    /// loading. Present data gives PopulateEntries or Done. Wait is returned only when the data is
    /// missing, the device is online and loading is still in progress.
    /// </summary>
    public static LeaderboardAction GetAction(LeaderboardPayload.FullBoard data, bool isOnline, bool entriesPopulated, bool leaderboardLoading)
    {
      if(data == null && !isOnline)
      {
        return LeaderboardAction.Offline;
      }

      if(data == null && !leaderboardLoading)
      {
        return LeaderboardAction.FailedToLoad;
      }

      if(data != null && !entriesPopulated)
      {
        return LeaderboardAction.PopulateEntries;
      }

      if(data != null && entriesPopulated)
      {
        return LeaderboardAction.Done;
      }

      return LeaderboardAction.Wait;
    }
  }
}
