/*
 * Player stats API where loadPlayerStats takes an API client and a bool flag, and returns a
 * pending load result.
 */
namespace Com.Google.Android.Gms.Games.Stats {
	using Com.Google.Android.Gms.Common.Api;


	public interface Stats  {
		Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg0, bool arg1);
	}
}
