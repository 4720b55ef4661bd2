/*
 * Lists the leaderboard states: offline, waiting, done, populating entries and failed to load.
 */
namespace View
{
    public enum LeaderboardAction
    {
        Offline,
        Wait,
        Done,
        PopulateEntries,
        FailedToLoad
    }
}
