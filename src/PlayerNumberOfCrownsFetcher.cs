/*
 * Supplies the number of challenges the given id has won, read from ChallengeStore's last load
 * payload. When no payload is there yet, it loads challenges first and answers once they arrive.
 */
using System;
using Model;
using UnityEngine;

public class PlayerNumberOfCrownsFetcher : IDataFetcher<int> {
  private Action detachListenersFromChallengeStore;
  private string facebookId;

  public PlayerNumberOfCrownsFetcher(string facebookId) {
    this.facebookId = facebookId;
  }

  public void Fetch(Action<int> onSuccess, Action onFailure) {
    int? playerNumberOfCrowns = GetPlayerNumberOfCrownsFromChallengeStore(facebookId);
    if (playerNumberOfCrowns != null) {
      onSuccess.Invoke((int) playerNumberOfCrowns);
      return;
    }

    // The callback ignores the payload it receives and rereads PreviousLoadPayload. If that is
    // still null, it reports failure.
    detachListenersFromChallengeStore = ChallengeStore.AttachSingleUseListenersForLoad(payload => {
      playerNumberOfCrowns = GetPlayerNumberOfCrownsFromChallengeStore(facebookId);
      if (playerNumberOfCrowns != null) {
        onSuccess.Invoke((int) playerNumberOfCrowns);
      } else {
        onFailure.Invoke();
      }
    }, onFailure);
    ChallengeStore.LoadChallenges();
  }

  public void CleanUp() {
    detachListenersFromChallengeStore.SafeInvoke();
  }

  private int? GetPlayerNumberOfCrownsFromChallengeStore(string facebookId) {
    // Returning null here, rather than zero, is what sends Fetch into loading challenges.
    if (ChallengeStore.PreviousLoadPayload != null) {
      return ChallengeStore.PreviousLoadPayload.GetNumChallengesWon(facebookId);
    }
    return null;
  }
}
