namespace Com.Google.Android.Gms.Games.Stats {
	/// <summary>
	/// The result of a call to load a player's stats.
	/// </summary>
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result  {
		/// <summary>
		/// The load result's player stats; this may not be set if an error occurs.
		/// </summary>
		/// <returns> The load result's player stats; this may not be set if an error occurs. </returns>
		Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
	}
}
