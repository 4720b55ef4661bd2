/*
 * Defines a tournament from JSON and serves its schedule as an ITimedFeature by forwarding to the
 * TournamentLeaderboard that TournamentStore holds for its reference. The leaderboard is fetched
 * again on every property access. With no leaderboard the tournament is inactive, starts at
 * DateTime.MaxValue, ends at DateTime.MinValue and has iteration -1, so date checks never find it
 * running. CurrentKey pairs the reference with the current iteration to tell iterations apart.
 */
using System;
using RaltaRa.LitJson;



namespace Model
{
  public class Tournament :ITimedFeature
  {
    public const int DEFAULT_BUCKET_NUMBER = 1;
    public const string WEEKLY = "weekly_tournament";

    /// <summary>
    /// A struct, so the default value equality compares Reference and Iteration field by field.
    /// </summary>
    public struct Key
    {
      public readonly string Reference;
      public readonly int Iteration;

      public Key (string reference, int iteration)
      {
        this.Reference = reference;
        this.Iteration = iteration;
      }

      public override string ToString ()
      {
        // A reference "weekly_tournament" at iteration 3 prints as weekly_tournament[3].
        return Reference + "[" + Iteration + "]";
      }
    }

    [JsonAlias ("reference", false)]
    public readonly string Reference;

    [JsonAlias ("num_free_entries", false)]
    public readonly int NumFreeEntries;

    [JsonAlias ("cost_multiplier", false)]
    public readonly float CostMultiplier;

    [JsonAlias ("collectible_multiplier", false)]
    public readonly float CollectibleMultiplier;

    [JsonAlias ("xp_multiplier", false)]
    public readonly float XpMultiplier;

    [JsonAlias ("level_requirement", false)]
    public readonly int LevelRequirement;

    [JsonAlias ("max_bucket_size", false)]
    public readonly int? MaxBucketSize;

    [JsonAlias ("ending_soon_notification", false)]
    public readonly bool ShouldSendEndingSoonNotification;

    public Tournament ()
    {
    }

    public Tournament (string reference, int numFreeEntries = 0)
    {
      Reference = reference;
      NumFreeEntries = numFreeEntries;
    }

    public bool Active {
      get { return TournamentLeaderboard != null && TournamentLeaderboard.Active; }
    }

    public bool DynamicBucketing {
      // Any configured maximum bucket size turns dynamic bucketing on, including zero.
      get { return MaxBucketSize != null; }
    }

    public DateTime StartDate {
      get { return TournamentLeaderboard != null ? TournamentLeaderboard.StartDate : DateTime.MaxValue; }
    }

    public DateTime EndDate {
      get { return TournamentLeaderboard != null ? TournamentLeaderboard.EndDate : DateTime.MinValue; }
    }

    public int Iteration {
      // -1 marks a missing leaderboard, making PreviousIteration -2 in that case.
      get { return TournamentLeaderboard != null ? TournamentLeaderboard.Iteration : -1; }
    }

    public int PreviousIteration {
      get { return Iteration - 1; }
    }

    public TournamentLeaderboard TournamentLeaderboard {
      get {
        return TournamentStore.GetTournamentLeaderboard (Reference);
      }
    }

    public Key CurrentKey {
      get { return new Key (Reference, Iteration); }
    }

    public DateTime GetStartDate ()
    {
      return StartDate;
    }

    public DateTime GetEndDate ()
    {
      return EndDate;
    }

    public bool GetActive ()
    {
      return Active;
    }
  }
}
