/*
 * Records one player's entry in one iteration of a tournament: the bucket they were placed in, the
 * last stage they had unlocked and how many matches they have played. It maps to the
 * player_tournament_participations SQLite table and to JSON, and gets its guid and sync status
 * from RemoteData. The constructor starts the match count at zero. AddMatchPlayed increments the
 * count and writes the record back through PlayerTournamentParticipationStore at once.
 */
using RaltaRa.LitJson;


namespace Model
{
  [SQLiteTableName ("player_tournament_participations")]
  public class PlayerTournamentParticipation :RemoteData
  {
    public PlayerTournamentParticipation ()
    {
    }

    public PlayerTournamentParticipation (string tournamentReference, string bucketReference, int bucketNumber, string lastUnlockedStageReference, int tournamentIteration)
    {
      TournamentReference = tournamentReference;
      TournamentBucketReference = bucketReference;
      LastUnlockedStageReference = lastUnlockedStageReference;
      TournamentIteration = tournamentIteration;
      TournamentBucketNumber = bucketNumber;
      // Zero matches is what Stage.IsNewForUser reads as a tournament stage not yet played.
      NumMatchesPlayed = 0;
    }

    [SQLiteColumnName ("tournament_reference")]
    [JsonAlias ("tournament_reference", false)]
    public string TournamentReference { get; private set; }

    [SQLiteColumnName ("tournament_bucket_reference")]
    [JsonAlias ("tournament_bucket_reference", false)]
    public string TournamentBucketReference { get; private set; }

    [SQLiteColumnName ("tournament_bucket_number")]
    [JsonAlias ("tournament_bucket_number", false)]
    public int TournamentBucketNumber { get; private set; }

    [SQLiteColumnName ("tournament_iteration")]
    [JsonAlias ("tournament_iteration", false)]
    public int TournamentIteration { get; private set; }

    [SQLiteColumnName ("last_unlocked_stage_reference")]
    [JsonAlias ("last_unlocked_stage_reference", false)]
    public string LastUnlockedStageReference { get; private set; }

    [SQLiteColumnName ("num_matches_played")]
    [JsonAlias ("num_matches_played", false)]
    public int NumMatchesPlayed { get; private set; }

    [JsonIgnore]
    public Tournament.Key TournamentKey {
      get {
        // Uses the stored iteration, so for a record from an earlier run this key differs from
        // Tournament.CurrentKey.
        return new Tournament.Key (TournamentReference, TournamentIteration);
      }
    }

    [JsonIgnore]
    public Tournament Tournament {
      get {
        // Looked up by reference alone, so every iteration's record resolves to the same
        // Tournament.
        return TournamentStore.Get (TournamentReference);
      }
    }

    public void AddMatchPlayed ()
    {
      // Each increment is persisted straight away, so the count survives a restart without a
      // separate save step.
      NumMatchesPlayed++;
      PlayerTournamentParticipationStore.Write (this);
    }
  }
}
