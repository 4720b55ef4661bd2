/*
 * Turns a leaderboard payload into the rank changes worth showing to a user, then shows them one
 * after another. Each queued show action receives the shared queue, and the shower must consume it
 * to move on. After the last change, onComplete runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Model;

namespace View
{
  public class LeaderboardRankChangeAnimator
  {
    private readonly LeaderboardPayload.RankChanges rawRankChanges;
    private readonly UnityAction<VisibleRankChange, Queue<UnityAction>> showRankChangeAction;
    private readonly string stageName;

    public LeaderboardRankChangeAnimator(LeaderboardPayload.RankChanges rankChanges, UnityAction<VisibleRankChange, Queue<UnityAction>> showRankChangeAction, string stageName){
      this.rawRankChanges = rankChanges;
      this.showRankChangeAction = showRankChangeAction;
      this.stageName = stageName;
    }

		public void Animate(int userId, UnityAction onComplete)
    {
      var changes = GetAnimatableRankChanges(userId);

      // When there are no changes, onComplete runs at once and no queue is built. For example, two
      // changes give a queue of show, show, onComplete.
      if(changes.IsEmpty()){
        onComplete.SafeInvoke();
        return;
      }

      var q = new Queue<UnityAction>();
      for (var i = 0; i < changes.Count; i ++)
			{
        // changes[i] is passed into a method, so each closure holds its own change rather than the
        // loop index.
        q.Enqueue(ShowRankChangeAction(changes[i], q));
      }
      q.Enqueue(onComplete);
      q.Consume();
    }

    private UnityAction ShowRankChangeAction(VisibleRankChange rankChange, Queue<UnityAction> showRankChangeAnimation)
    {
      return () => showRankChangeAction(rankChange, showRankChangeAnimation);
    }

    private List<VisibleRankChange> GetAnimatableRankChanges(int userId)
		{
      if (rawRankChanges == null || rawRankChanges.Changes == null || rawRankChanges.Changes.Length == 0)
      {
        return new List<VisibleRankChange>();
      }

      var listOfChanges = new List<VisibleRankChange>();
      for (var index = 0; index < rawRankChanges.Changes.Length; index++)
			{
				var change = rawRankChanges.Changes[index];
        // All-time entries are shown as "all_time_facebook", using the Facebook surrounding lists.
        // Other boards keep their own lists.
        if(change.Leaderboard.LeaderboardType == "all_time")
        {
          listOfChanges.Add(new VisibleRankChange(new Leaderboard("all_time_facebook"), change.SurroundingBeforeFacebook, change.SurroundingAfterFacebook, stageName));
        }
        else
        {
          listOfChanges.Add(new VisibleRankChange(change.Leaderboard, change.SurroundingBefore, change.SurroundingAfter, stageName));
        }
			}

      // Only changes that pass IsInterestingRankChange for this user are kept.
      return listOfChanges.Filter(change => change.IsInterestingRankChange(userId));
    }
  }
}
