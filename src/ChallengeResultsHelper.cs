/*
 * Reduces a player's challenge results to one per opponent, then finds the result against a given
 * opponent or the opponents the player may rematch. The collapsing step groups results by opponent
 * and keeps the first of each group after sorting by ChallengeResult's own ordering, and the other
 * two methods build on it.
 */
using System;
using System.Collections.Generic;
using Model;

public static class ChallengeResultsHelper
{
  public static ChallengeResult MostRecentResultByOpponent(ChallengeResult[] results, string playerFbId, string opponentFbId)
  {
    var collapsedResults = ResultsCollapsedByOpponent(results, playerFbId);
    foreach (ChallengeResult result in collapsedResults)
    {
      if (result.LoserFbId == opponentFbId || result.WinnerFbId == opponentFbId)
      {
        return result;
      }
    }
    // Null when no collapsed result involves the opponent.
    return null;
  }

  public static List<string> GetRematchableFbIds(ChallengeResult[] results, List<string> pendingFbIds, string playerFbId)
  {
    var collapsedResults = ResultsCollapsedByOpponent(results, playerFbId);
    // Opponents with a pending challenge are dropped before the rematch check.
    var filteredResults = ResultsExcludingFbIds(collapsedResults.ToArray(), pendingFbIds, playerFbId);
    var rematchFbIds = new List<string>();
    foreach (ChallengeResult result in filteredResults)
    {
      // Only results since last midnight that the player did not win count, and their winner is
      // the opponent offered a rematch.
      if (result.CreatedAt >= SystemTime.LastMidnight && playerFbId != result.WinnerFbId)
      {
        rematchFbIds.Add(result.WinnerFbId);
      }
    }
    return rematchFbIds;
  }

  public static List<ChallengeResult> ResultsCollapsedByOpponent(ChallengeResult[] results, string playerFbId)
  {
    var resultsByOpponent = new List<ChallengeResult>();
    var resultsByOpponentFbId = new Dictionary<string, List<ChallengeResult>>();
    foreach(ChallengeResult result in results)
    {
      string opponentFbId = result.GetOpponentFbId(playerFbId);
      if (!resultsByOpponentFbId.ContainsKey(opponentFbId))
      {
        resultsByOpponentFbId[opponentFbId] = new List<ChallengeResult>();
      }
      resultsByOpponentFbId[opponentFbId].Add(result);
    }

    // Each list got at least one entry above, so First always has a value here.
    foreach (List<ChallengeResult> result in resultsByOpponentFbId.Values)
    {
      result.Sort();
      resultsByOpponent.Add(result.First());
    }

    return resultsByOpponent;
  }

  public static List<ChallengeResult> ResultsExcludingFbIds(ChallengeResult[] results, List<string> fbIdsToExclude, string playerFbId)
  {
    List<ChallengeResult> collapsedResults = new List<ChallengeResult>(results);
    return collapsedResults.Filter(result => !fbIdsToExclude.Contains(result.GetOpponentFbId(playerFbId)));
  }
}
