/*
 * Builds the current and past tournament leaderboard tabs. Initialize rebuilds the tabs only when
 * the presence of a current tournament changes or the past tournament reference differs from the
 * last build. Otherwise it keeps the existing tabs and their selection. Show reopens the selected
 * tab, or the first one when none is selected.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class TournamentLeaderboards : MonoBehaviour
    {
	    private enum VisibleState
	    {
		    None,
		    CurrentAndPast,
		    PastOnly
	    }

	    [SerializeField] private Tabs tabs;
	    [SerializeField] private TournamentLeaderboard current;
	    [SerializeField] private TournamentLeaderboard past;

	    private UnityAction<LeaderboardStoreHelper> showMoreRewardsAction;
	    private VisibleState state;
	    private string previousTournamentReference;

	    public void Initialize(
		    PlayerTournamentParticipation current, 
		    PlayerTournamentParticipation past,
		    UnityAction<LeaderboardStoreHelper> showMoreRewardsAction)
	    {
		    this.showMoreRewardsAction = showMoreRewardsAction;

		    // state starts at None, which is never chosen here, so the first call always rebuilds.
		    // past must not be null, since its reference is read.
		    VisibleState nextState = current == null ? VisibleState.PastOnly : VisibleState.CurrentAndPast;
		    bool changedState = this.state != nextState;
		    bool changedTournamentReference = this.previousTournamentReference != past.TournamentReference;

		    if (changedState || changedTournamentReference)
		    {
			    this.previousTournamentReference = past.TournamentReference;
			    this.state = nextState;
			    // Tabs are cleared before re-adding, so the current tab, when present, is added
			    // before the past tab.
			    this.tabs.Reset();

			    InitializeCurrentLeaderboard(current);
			    InitializePastLeaderboard(past);

			    this.tabs.Optimize();
		    }
	    }

	    public void Show()
	    {
		    if( this.tabs.Selected == null )
		    {
				this.tabs.SelectFirstTab();
			}
		    else
		    {
			    this.tabs.Selected.Select();
		    }
	    }

	    private void InitializeCurrentLeaderboard(PlayerTournamentParticipation participation)
	    {
		    // With no current tournament, the current tab is hidden and not added, which leaves
		    // the past tab as the only one.
		    if (participation == null)
		    {
			    this.current.Hide();
		    }
		    else
		    {
			    this.current.Initialize(
				    true,
				    "leaderboards.tab_heading.tournament_highest_score_leaderboard.current",
				    new LeaderboardStoreHelper("tournament_highest_score_leaderboard", participation, true),
				    this.showMoreRewardsAction);
			
			    this.tabs.Add(this.current);
		    }
	    }
	
	    private void InitializePastLeaderboard(PlayerTournamentParticipation participation)
	    {
		    this.past.Initialize(
			    false,
			    "leaderboards.tab_heading.tournament_highest_score_leaderboard.past",
			    new LeaderboardStoreHelper("tournament_highest_score_leaderboard", participation, false),
			    this.showMoreRewardsAction);
		
		    this.tabs.Add(this.past);
		}
    }
}
