/*
 * Builds the rows for a rank-change leaderboard from a user's surrounding entries before and after
 * the change. Populate takes one of two paths. When the two rank windows overlap, the after rows
 * are created first, then only the user's old row and the before rows ranked below them. Otherwise
 * the after rows, an optional gap marker and the before rows are created separately. Both paths
 * record the user's old and new rows as BeforeEntry and AfterEntry for the animation, set up the
 * floating overlay entry, and add continuation markers. Clear must run before reuse, and
 * BackfillEntriesIfNeeded pads short lists with empty rows.
 */
using UnityEngine;
using Model;
using Utilities;
using System.Collections.Generic;

namespace View {
  public class RankChangeEntriesPopulation : MonoBehaviour {
    
    [SerializeField] int minEntries;
    [SerializeField] MultiPrefabInstantiator entryInstantiator;
    [SerializeField] MultiPrefabInstantiator emptyEntryInstantiator;
    [SerializeField] MultiPrefabInstantiator continuationEntryInstantiator;
    [SerializeField] AnimatingPlayerEntry overlayedPlayerEntry;

    /// <summary>
    /// Rows missing to reach minEntries, set by SetNeedsDummyEntries. Zero or negative means the
    /// list is long enough and no backfill is added.
    /// </summary>
    int dummyEntriesToFill;

    public RankChangePlayerEntry BeforeEntry { get; private set; }
    public RankChangePlayerEntry AfterEntry { get; private set; }
    public AnimatingPlayerEntry OverlayedPlayerEntry {
      get { return overlayedPlayerEntry; }
    }

    /// <summary>
    /// Destroys every created row and drops the entry references; the overlay entry is kept and
    /// only reset.
    /// </summary>
    public void Clear() {
      BeforeEntry = null;
      AfterEntry = null;
      entryInstantiator.DestroyAllObjects();
      emptyEntryInstantiator.DestroyAllObjects();
      continuationEntryInstantiator.DestroyAllObjects();
      overlayedPlayerEntry.Reset();
    }

    public void Populate(User user, VisibleRankChange rankChange) {
      var leaderboardContext = new LeaderboardEntry.LeaderboardContext(rankChange.Leaderboard.LeaderboardType, rankChange.Leaderboard.StageReference);
      overlayedPlayerEntry.Enable();
      // Only a positive overlap picks the overlapping path.
      var rankOverlap = GetRankOverlap(rankChange.SurroundingBefore, rankChange.SurroundingAfter);
      SetNeedsDummyEntries(rankChange);

      if (rankOverlap > 0) {
        PopulateOverlapping(user, rankChange, leaderboardContext);
      } else {
        PopulateAfter(user, rankChange, leaderboardContext);
        // In this path rows are created in this order: new-position rows, a gap marker if the
        // windows are not adjacent, then old-position rows.
        AddContinuationEntryIfNeeded(rankChange);
        PopulateBefore(user, rankChange, leaderboardContext);
      }

      // If neither path found the user among the before rows, the overlay starts with no before
      // entry. The check avoids initializing it twice when PopulateBefore already did.
      if (!overlayedPlayerEntry.Initialized) {
        overlayedPlayerEntry.InitializeWithNoBeforeEntry(leaderboardContext, user);
      }

      // Requires the user to appear in SurroundingAfter, since AfterEntry is only set for that
      // row. The same row is looked up here to give the overlay its target and the rank increase
      // shown on the after row.
      AfterEntry.Entry.ShowIncreaseForRankChangeModal(overlayedPlayerEntry.SetAfterEntryAndRankIncrease(rankChange.SurroundingAfter.Find(e => e.UserId == user.Id)));
      
      // Anchor based on behaviour of the scroll rect.
      PopulateScrollContinuationEntries(user, rankChange);
    }

    /// <summary>
    /// Call after Populate, which sets the count; adds that many empty rows.
    /// </summary>
    public void BackfillEntriesIfNeeded() {
      if (dummyEntriesToFill > 0) {
        AddEmptyEntries(dummyEntriesToFill);
      }
    }

    void PopulateScrollContinuationEntries(User user, VisibleRankChange rankChange) {
      // A top marker is placed first whenever the after window does not start at rank 1,
      // indicating higher ranks exist.
      if (rankChange.SurroundingAfter[0].Rank != 1) {
        var topContinuationEntry = continuationEntryInstantiator.InstantiateOneOfMany<RectTransform>();
        topContinuationEntry.SetAsFirstSibling();
      }

      // A bottom marker is added only when the list already reaches minEntries without backfill.
      if (dummyEntriesToFill <= 0) {
        var bottomContinuationEntry = continuationEntryInstantiator.InstantiateOneOfMany<RectTransform>();
        bottomContinuationEntry.SetAsLastSibling();
      }
    }

    /// <summary>
    /// Counts rows as before plus after, minus a positive overlap. Example: after ranks 3 to 7 and
    /// before ranks 6 to 10 give an overlap of 7 - 6 = 1, so 5 + 5 - 1 = 9 rows. With minEntries
    /// 12, three empty rows are needed.
    /// </summary>
    void SetNeedsDummyEntries(VisibleRankChange rankChange) {
      var rankOverlap = GetRankOverlap(rankChange.SurroundingBefore, rankChange.SurroundingAfter);
      var beforeEntries = rankChange.SurroundingBefore == null ? 0 : rankChange.SurroundingBefore.Length;
      var totalEntries = beforeEntries + rankChange.SurroundingAfter.Length - Mathf.Max(0, rankOverlap);
      dummyEntriesToFill = minEntries - totalEntries;
    }

    void PopulateOverlapping(User user, VisibleRankChange rankChange, LeaderboardEntry.LeaderboardContext leaderboardContext) {
      LeaderboardEntry.LeaderboardContext context = leaderboardContext;
      var before = rankChange.SurroundingBefore;
      var after = rankChange.SurroundingAfter;
      // Rank of the last after row; before rows with a rank number up to this one are covered by
      // the after rows, except the user's own.
      var upperBoundsBeforeRank = after[after.Length - 1].Rank;
      var siblingIndexes = new List<int>();

      // Populate the 'after' entries.
      for (int i = 0; i < after.Length; i++) {
        var subject = after[i];
        var entry = CreateEntry(context, user, i, subject);
        // Sibling positions are recorded per after index, so the user's old row can be placed next
        // to the matching after row.
        siblingIndexes.Add(entry.transform.GetSiblingIndex());

        if (subject.UserId == user.Id) {
          AfterEntry = entry.gameObject.AddComponent<RankChangePlayerEntry>();
        }
      }

      // Populate the 'before' entries.
      for (int i = 0; i < before.Length; i++) {
        var entry = before[i];
        // Indexes continue past the after rows; with 5 after rows, the first before row gets index
        // 5.
        int beforeIndex = i + after.Length;

        // Skip past the 'after' entries since already added.
        if (entry.Rank <= upperBoundsBeforeRank && entry.UserId != user.Id) {
          continue;
        }

        if (entry.UserId == user.Id) {
          var subjectEntry = CreateEntry(context, user, beforeIndex, entry);
          
          if (entry.Rank <= upperBoundsBeforeRank) {
            // Must move it up in the sibling index because it would be overlapped by the other entry.
            var afterUserEntry = new List<Model.LeaderboardEntry>(after).FindIndex(e => e.Rank == entry.Rank);
            // Placed directly below the after row that holds the same rank, so the old and new
            // rows sit together.
            subjectEntry.transform.SetSiblingIndex(1 + siblingIndexes[afterUserEntry]);
          }

          BeforeEntry = subjectEntry.gameObject.AddComponent<RankChangePlayerEntry>();
          // The overlay starts from the user's old entry.
          overlayedPlayerEntry.SetBeforeEntry(context, user, entry);
        } else {
          CreateEntry(context, user, beforeIndex, entry);
        }
      }
    }

    LeaderboardEntry CreateEntry(LeaderboardEntry.LeaderboardContext leaderboardContext, User user, int index, Model.LeaderboardEntry entry) {
      // Each row is a fresh instance, initialized from its model and then asked to load its
      // avatar.
      var leaderboardEntryInstance = entryInstantiator.InstantiateOneOfMany<LeaderboardEntry>();
      leaderboardEntryInstance.InitializeWithEntryModel(leaderboardContext, index, user, entry);
      leaderboardEntryInstance.LoadAvatar();
      return leaderboardEntryInstance;
    }

    void AddEmptyEntries(int num) {
      for (int i = 0; i < num; i++) {
        var entry = emptyEntryInstantiator.InstantiateOneOfMany<EmptyBackfillLeaderboardEntry>();
        // Each empty row gets its position among the backfilled rows, starting at 0.
        entry.Initialize(i);
      }
    }

    void PopulateAfter(User user, VisibleRankChange rankChange, LeaderboardEntry.LeaderboardContext leaderboardContext) {
      var after = rankChange.SurroundingAfter;
      
      for (int i = 0; i < after.Length; i++) {
        var entry = after[i];
        var leaderboardEntryInstance = CreateEntry(leaderboardContext, user, i, entry);
        
        if (user.Id == entry.UserId) {
          // Only the user's row gets the RankChangePlayerEntry component that the animation
          // drives.
          AfterEntry = leaderboardEntryInstance.gameObject.AddComponent<RankChangePlayerEntry>();
        }
      }
    }

    void PopulateBefore(User user, VisibleRankChange rankChange, LeaderboardEntry.LeaderboardContext leaderboardContext) {
      if (rankChange.SurroundingBefore == null || rankChange.SurroundingBefore.Length == 0) {
        // Means that the user is the top.
        overlayedPlayerEntry.InitializeWithNoBeforeEntry(leaderboardContext, user);
        return;
      }

      var before = rankChange.SurroundingBefore;
      Model.LeaderboardEntry relatedSubjectEntry = null;

      for (int i = 0; i < before.Length; i++) {
        var entry = before[i];
        var leaderboardEntryInstance = CreateEntry(leaderboardContext, user, i, entry);
        
        if (entry.UserId == user.Id) {
          relatedSubjectEntry = entry;
          BeforeEntry = leaderboardEntryInstance.gameObject.AddComponent<RankChangePlayerEntry>();
        }
      }

      // relatedSubjectEntry stays null when no before row belongs to the user, and that null is
      // passed to the overlay.
      overlayedPlayerEntry.SetBeforeEntry(leaderboardContext, user, relatedSubjectEntry);
    }

    void AddContinuationEntryIfNeeded(VisibleRankChange rankChange) {
      var before = rankChange.SurroundingBefore;
      var after = rankChange.SurroundingAfter;
      // A gap exists when the old window starts more than one rank past the end of the new one. If
      // after ends at 7 and before starts at 9, then 9 > 8 and a marker goes between them;
      // starting at 8 needs none.
      var tooFarAwayBefore = before != null && before.Length > 0 && before[0].Rank > after[after.Length - 1].Rank + 1;

      if (tooFarAwayBefore) {
        continuationEntryInstantiator.InstantiateOneOfMany<RectTransform>();
      }
    }

    // Note: Positive if there is in fact an overlap.
    int GetRankOverlap(Model.LeaderboardEntry[] before, Model.LeaderboardEntry[] after) {
      // No before rows counts as no overlap.
      if (before == null || before.Length == 0) {
        return 0;
      }

      // Compares the first before rank with the last after rank, so after must not be empty. After
      // ending at 7 with before starting at 6 gives 1; before starting at 9 gives -2.
      var rankBefore = before[0].Rank;
      var rankAfter = after[after.Length - 1].Rank;
      return rankAfter - rankBefore;
    }
  }
}
