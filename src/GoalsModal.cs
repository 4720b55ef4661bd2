/*
 * Modal that shows the player's daily and weekly goal panels with a back-to-home header.
 * Initialize stores the user, top bar, close action and dismiss callback that OnOpen later uses.
 * So it must be called before the modal opens.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using Utilities;

public class GoalsModal : MonoBehaviour, IModal
{
	[SerializeField] GoalsModalGroupPanel weeklyPanel;
	[SerializeField] GoalsModalGroupPanel dailyPanel;
	[SerializeField] Gradient dailyGradient;
	[SerializeField] Gradient weeklyGradient;
	[SerializeField] PrefabInstantiator backToHomeHeaderInstantiator;

	User user;
	View.TopBar topBar;
	IModalCloseAction closeAction;
	UnityEngine.Events.UnityAction onDismiss;

	public bool HideWhenOtherModalShowsOnTop
	{
		get { return false; }
	}

	public NewDismissability Dismissability
	{
		get { return NewDismissability.Dismissable; }
	}

	public void OnOpen()
	{
		// Goals are refreshed first, so both panels are built from the current daily and weekly
		// groups.
		CurrentGoalHelper.UpdateCurrentGoalsAndLog( user );
		PlayerGoalStore.DailyGoals.RecordGoalIntroducedToUser();

		dailyPanel.Initialize( PlayerGoalStore.DailyGoals, "goal.title.daily_goals", dailyGradient, topBar, user );
		weeklyPanel.Initialize( PlayerGoalStore.WeeklyGoals, "goal.title.weekly_goals", weeklyGradient, topBar, user );

		View.BackToHomeHeader backToHomeHeader = backToHomeHeaderInstantiator.Instantiate<View.BackToHomeHeader>();
		// The header's back button runs the stored close action.
		backToHomeHeader.Initialize( closeAction.Invoke );
	}

	public void OnClose()
	{
	}

	public void OnDismiss()
	{
		// The callback is cleared after running, so a later dismissal cannot run the same callback
		// again.
		onDismiss.SafeInvoke();
		onDismiss = null;
	}

	public void Initialize( User user, View.TopBar topBar, IModalCloseAction closeAction, UnityEngine.Events.UnityAction onDismiss )
	{
		this.topBar = topBar;
		this.user = user;
		this.closeAction = closeAction;
		this.onDismiss = onDismiss;
	}
}
