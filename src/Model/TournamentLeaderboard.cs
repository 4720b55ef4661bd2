/*
 * Schedule of one iteration of a tournament leaderboard, read from JSON, with Active derived from
 * SystemTime.Now.
 */
using System;
using RaltaRa.LitJson;


namespace Model
{
  public class TournamentLeaderboard
  {
    [JsonAlias ("tournament_reference", false)]
    public readonly string TournamentReference;

    [JsonAlias ("leaderboard_type", false)]
    public readonly string LeaderboardType;

    [JsonAlias ("start_date", false)]
    public readonly DateTime StartDate;

    [JsonAlias ("end_date", false)]
    public readonly DateTime EndDate;

    [JsonAlias ("iteration", false)]
    public readonly int Iteration;

    public TournamentLeaderboard ()
    {
    }

    public TournamentLeaderboard (string tournamentReference, string leaderboardType, int iteration, DateTime startDate, DateTime endDate)
    {
      TournamentReference = tournamentReference;
      LeaderboardType = leaderboardType;
      Iteration = iteration;
      StartDate = startDate;
      EndDate = endDate;
    }

    public bool Active {
      get {
        // Active in the half-open window from StartDate up to EndDate: exactly at StartDate it is
        // active, and exactly at EndDate it is not.
        if (SystemTime.Now < StartDate) {
          return false;
        }

        if (SystemTime.Now < EndDate) {
          return true;
        }

        return false;
      }
    }
  }
}
