/*
 * Supplies the player's all-time leaderboard score. It answers at once from LeaderboardStore when
 * the player's entry is already there, and otherwise loads the all_time leaderboard and answers
 * when the load finishes.
 */
using System;
using Model;
using UnityEngine;

public class PlayerLifetimeJDFetcher : IDataFetcher<long> {
  private Action detachListenersFromLeaderboardStore;

  public void Fetch(Action<long> onSuccess, Action onFailure) {
    long? lifeTimeJd = GetPlayerLifetimeJdFromLeaderboardStore();
    if (lifeTimeJd != null) {
      onSuccess.Invoke((long) lifeTimeJd);
      return;
    }

    // Listeners are attached before the load starts so that its completion is not missed, and
    // CleanUp calls the returned action to detach them. A finished load that still has no entry
    // for the player reports failure.
    detachListenersFromLeaderboardStore = LeaderboardStore.AttachSingleUseListenersForLoad(() => {
      lifeTimeJd = GetPlayerLifetimeJdFromLeaderboardStore();
      if (lifeTimeJd != null) {
        onSuccess.Invoke((long) lifeTimeJd);
      } else {
        onFailure.Invoke();
      }
    }, onFailure);
    LeaderboardStoreHelper helper = new LeaderboardStoreHelper("all_time");
    helper.LoadLeaderboard();
  }

  public void CleanUp() {
    detachListenersFromLeaderboardStore.SafeInvoke();
  }

  private long? GetPlayerLifetimeJdFromLeaderboardStore() {
    LeaderboardEntry entry = LeaderboardStore.GetPlayerEntry("all_time", null);
    if (entry != null) {
      return entry.Score;
    }
    return null;
  }
}
