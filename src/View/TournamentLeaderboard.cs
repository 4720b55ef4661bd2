/*
 * One tab of the tournament highest-score leaderboard. Initialize must run before Show or
 * ScrollRect: it stores the tab settings, creates a fresh entries view from the prefab and marks
 * the store expired. Show then activates the object, fills the entries from the store and logs the
 * visit together with the player's entry. HasNotification is always false.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View.Leaderboards;

namespace View
{
    public class TournamentLeaderboard : MonoBehaviour, ITabContent
    {
	    [SerializeField] private TournamentTopSegment topSegment;
	    [SerializeField] private Utilities.PrefabInstantiator entriesPrefabber = null;

	    private View.Leaderboards.Entries entries;
		private bool active;
		private string tabName;
		private LeaderboardStoreHelper store;

		private static readonly string LEADERBOARD_TYPE = "tournament_highest_score_leaderboard";

	    public Translateable Name
		{
			get 
			{
				return new Translateable(tabName, null);
            }
		}

		public ScrollRect ScrollRect 
		{
			get
			{
				return entries.ScrollRect;
			}
		}

		public bool HasNotification
		{
			get
			{
				return false;
			}
		}


	    public void Initialize(bool active, string tabName, LeaderboardStoreHelper store, UnityAction<LeaderboardStoreHelper> showMoreRewardsAction)
	    {
		    this.active = active;
		    this.tabName = tabName;
		    this.store = store;
		    
		    // Each Initialize call instantiates a new entries view and replaces the reference to
		    // the earlier one.
		    this.entries = this.entriesPrefabber.Instantiate<Entries>();
		    topSegment.Initialize(store, showMoreRewardsAction);
		    this.store.Expire();
	    }

	    public void Show()
	    {
		    this.gameObject.SetActive(true);
		    
		    this.entries.ShowSlowly(this.store, LEADERBOARD_TYPE, this.active);
		    Model.LeaderboardEntry playerEntry = this.store.GetPlayerEntry();
		    JeopardyLogger.VisitedLeaderboard(LEADERBOARD_TYPE, playerEntry, null);
	    }

	    public void Hide()
		{
		    this.gameObject.SetActive(false);
		    // Hide can be called on a tab that was never initialized, as the parent does for an
		    // absent current tournament, so entries may still be null.
		    if( this.entries != null )
			{
			    this.entries.Hide();
			}
		}
    }
}
