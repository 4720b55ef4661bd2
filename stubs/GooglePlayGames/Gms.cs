// Stand-in for the Google Play services Java bindings of the Play Games plugin (not the real
// plugin): the Com.Google.Android.Gms.Common.Api and .Games.Stats types that the binding files in
// src/Com name and src lacks. They are only named there.
namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient
    {
    }

    public class Status
    {
    }

    public class PendingResult<R> where R : Result
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public interface PlayerStats
    {
    }

    /// <summary>
    /// A loaded stats result: its status and the player's stats.
    /// </summary>
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        private readonly Com.Google.Android.Gms.Common.Api.Status status;
        private readonly PlayerStats playerStats;

        public Stats_LoadPlayerStatsResultObject(Com.Google.Android.Gms.Common.Api.Status status, PlayerStats playerStats)
        {
            this.status = status;
            this.playerStats = playerStats;
        }

        public Com.Google.Android.Gms.Common.Api.Status getStatus()
        {
            return status;
        }

        public PlayerStats getPlayerStats()
        {
            return playerStats;
        }
    }
}
