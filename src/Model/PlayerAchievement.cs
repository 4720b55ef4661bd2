/*
 * Tracks one player's progress on an achievement and persists it as a row in player_achievements.
 * An achievement counts as complete when it is explicitly marked or when progress reaches the
 * target. Each change writes through PlayerAchievementStore. Claiming marks the row claimed and
 * grants the reward inside one Transaction.
 */
using System;
using RaltaRa.LitJson;
using Model;

namespace Model {
[SQLiteTableName( "player_achievements" )]
public class PlayerAchievement : RemoteData {
  private string reference;

  private bool markedComplete;

  public PlayerAchievement() { /* Needed for deserialization */ }
  /// <summary>
  /// Constructing an already-completed record reports it to NativeAchievementsManager right away.
  /// </summary>
  public PlayerAchievement(string reference, bool completed=false) {
    this.Reference   = reference;
    this.markedComplete = completed;

    if (Completed) {
      NativeAchievementsManager.CompleteAchievement(this.Reference);
    }
  }

  [SQLiteColumnName("achievement_reference")]
  [JsonAlias("achievement_reference", false)]
  public string Reference { get; private set; }

  [JsonIgnore]
  public bool Completed {
    get {
      // Completed holds when the achievement is marked or when progress has reached the target;
      // with ProgressRequired 5, a Progress of 5 counts as complete. This reads the Achievement
      // definition from AchievementStore.
      return markedComplete || !(this.Progress < this.Achievement.ProgressRequired);
    }
  }

  [JsonAlias("complete", false)]
  [SQLiteColumnName("complete")]
  public bool MarkedComplete {
    get {
      return markedComplete;
    }

    private set {
      markedComplete = value;
    }
  }

  [SQLiteColumnName("progress")]
  [JsonAlias("progress", false)]
  public int Progress { get; private set; }

  [SQLiteColumnName("claimed")]
  [JsonAlias("claimed", false)]
  public bool Claimed { get; private set; }

  [JsonIgnore]
  public Achievement Achievement {
    get { return AchievementStore.Get(Reference); }
  }

  [JsonIgnore]
  public bool Claimable {
    get { return !Claimed && Completed; }
  }

  public void MarkComplete() {
    // An achievement already complete, whether marked or by progress, returns here without writing
    // or reporting again.
    if (Completed) return;

    markedComplete = true;
    NativeAchievementsManager.CompleteAchievement(this.Reference);
    PlayerAchievementStore.Write(this);
  }

  public void MarkIncomplete() {
    if (!Completed) return;

    // If progress alone meets the target, Completed stays true after the flag is cleared.
    markedComplete = false;
    PlayerAchievementStore.Write(this);
  }

  public void SetComplete(bool complete) {
    if (complete)
      this.MarkComplete();
    else
      this.MarkIncomplete();
  }

  public void AddProgress(int progress) {
    // Progress is only added and saved; completion is not checked or reported here.
    this.Progress += progress;
    PlayerAchievementStore.Write(this);
  }

  public void ResetProgress() {
    this.Progress = 0;
    PlayerAchievementStore.Write(this);
  }

  public bool Claim() {
    if (!Claimable) return false;

    // The claim flag, its write and the reward grant are committed together. If anything throws
    // before Commit, disposing the Transaction aborts it.
    using (var t = new Transaction()) {
      Claimed = true;
      PlayerAchievementStore.Write(this);
      this.Achievement.GrantReward();
      t.Commit();
    }
    return true;
  }
}
}
