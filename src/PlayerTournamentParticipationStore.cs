/*
 * Tracks the player's tournament entries, one per tournament reference and iteration, both in
 * memory and in the database. Joining is a round trip: RequestBucketNumber posts a
 * "TournamentsBucketNumber" request, and the reply comes back through the listener of the same
 * name. There, HandleBucketComplete builds and saves the participation and raises
 * BucketingSuccessEvent. An HTTP failure or the error message raises BucketingFailedEvent instead.
 * Load must run before Get, Create or Write, because they use the dictionary it builds.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Model;
using RaltaRa;
using RaltaRa.LitJson;

public static class PlayerTournamentParticipationStore
{
  /// <summary>
  /// Shape of the bucketing reply; this code never assigns the fields, so their values come only
  /// from ToObject.
  /// </summary>
  private class TournamentBucketingResult
  {
    [JsonAlias("tournament_bucket_number")]
    public readonly int TournamentBucketNumber;
    [JsonAlias("tournament_iteration")]
    public readonly int TournamentIteration;
    [JsonAlias("tournament_reference")]
    public readonly string TournamentReference;
    [JsonAlias("tournament_bucket_reference")]
    public readonly string TournamentBucketReference;
  }

  public static event Action<PlayerTournamentParticipation> BucketingSuccessEvent;
  public static event Action BucketingFailedEvent;

  private static bool loaded;
  private static Dictionary<Tournament.Key, PlayerTournamentParticipation> participationByTournament;

  public static List<PlayerTournamentParticipation> AllParticipations
  {
    get
    {
      return new List<PlayerTournamentParticipation>(participationByTournament.Values);
    }
  }

  /// <summary>
  /// Registers both network listeners once, before the store is first used.
  /// </summary>
  static PlayerTournamentParticipationStore()
  {
    NetworkManager.AddListener("TournamentsBucketNumber", HandleBucketComplete);
    NetworkManager.AddListener("TournamentsBucketNumberError", HandleBucketingError);
  }

  public static void Load(bool force = false)
  {
    if (loaded && !force)
    {
      return;
    }

    Database.Load();
    participationByTournament = new Dictionary<Tournament.Key, PlayerTournamentParticipation>();

    using (var reader = Database.ReadTable<PlayerTournamentParticipation>())
    {
      while (reader.Read())
      {
        var item = Database.ReadRow<PlayerTournamentParticipation>(reader);
        // The indexer lets a later row with the same key replace an earlier one instead of
        // throwing.
        participationByTournament[item.TournamentKey] = item;
      }
    }

    loaded = true;
  }

  public static void Unload()
  {
    loaded = false;
  }

  /// <summary>
  /// Clears memory and the table together, outside any transaction.
  /// </summary>
  public static void RemoveAll()
  {
    participationByTournament = new Dictionary<Tournament.Key, PlayerTournamentParticipation>();
    Database.DeleteAll<PlayerTournamentParticipation>();
  }

  public static void Replace(IEnumerable<PlayerTournamentParticipation> newParticipations)
  {
    using (var transaction = new Transaction())
    {
      Database.DeleteAll<PlayerTournamentParticipation>();
      // A null sequence just leaves the table empty; the in-memory dictionary is not touched
      // either way.
      if (newParticipations != null)
      {
        foreach (var participation in newParticipations)
        {
          Database.Save(participation);
        }
      }
      transaction.Commit();
    }
  }

  public static PlayerTournamentParticipation Get(Tournament tournament)
  {
    return Get(tournament.Reference, tournament.Iteration);
  }

  public static PlayerTournamentParticipation Get(
      string tournamentReference, int tournamentIteration)
  {
    var key = new Tournament.Key(tournamentReference, tournamentIteration);
    PlayerTournamentParticipation participation = null;
    // Returns null when the player has no entry for that tournament iteration.
    participationByTournament.TryGetValue(key, out participation);

    return participation;
  }

  public static PlayerTournamentParticipation Create(
      string tournamentReference,
      string tournamentBucketReference,
      int tournamentIteration,
      int tournamentBucketNumber,
      string lastUnlockedStageReference)
  {
    var key = new Tournament.Key(tournamentReference, tournamentIteration);
    // Overwrites any existing entry for the same key; Write then saves it.
    participationByTournament[key] = new PlayerTournamentParticipation(
        tournamentReference,
        tournamentBucketReference,
        tournamentBucketNumber,
        lastUnlockedStageReference,
        tournamentIteration);
    Write(participationByTournament[key]);

    return participationByTournament[key];
  }

  public static void RequestBucketNumber(
      string tournamentReference,
      int tournamentIteration,
      string tournamentBucketReference)
  {

    var data = new Dictionary<string, object>();
    data["tournament_reference"] = tournamentReference;
    data["tournament_iteration"] = tournamentIteration;
    data["tournament_bucket_reference"] = tournamentBucketReference;

    // Does nothing; the bucket result is handled by HandleBucketComplete.
    Action<HTTPResponse> success = (HTTPResponse response) =>
    {
    };

    Action<HTTPResponse> failure = (HTTPResponse response) =>
    {
      BucketingFailedEvent.SafeInvoke();
    };

    NetworkManager.SendObject(
      "TournamentsBucketNumber",
      data,
      success,
      failure);
  }

  public static void Write(PlayerTournamentParticipation participation)
  {
    // Also caches the entry, so participations written from elsewhere become visible through Get.
    participationByTournament[participation.TournamentKey] = participation;
    participation.SetGuid();
    participation.Status = SyncStatus.Updated;
    Database.Save(participation);
  }

  private static void HandleBucketComplete(NetworkDataEvent networkDataEvent)
  {
    // Read when the reply arrives, so the stage reflects the player's level at that moment, not at
    // request time.
    string lastUnlockedStageReference = StageStore.LastUnlockedStage(UserDataStore.Level).Reference;

    TournamentBucketingResult result =
      networkDataEvent.ToObject<TournamentBucketingResult>();
    var participation = Create(
      result.TournamentReference,
      result.TournamentBucketReference,
      result.TournamentIteration,
      result.TournamentBucketNumber,
      lastUnlockedStageReference);

    // Subscribers receive the participation that Create has already cached and saved.
    BucketingSuccessEvent.SafeInvoke(participation);
  }

  private static void HandleBucketingError(NetworkDataEvent networkDataEvent)
  {
    BucketingFailedEvent.SafeInvoke();
  }
}
