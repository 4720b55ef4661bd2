/*
 * Leaderboard modal with three tabs: a rewarding board, a Facebook friends board and an all-time
 * board. Initialize wires the boards and adds their tabs. For the rewarding tab it uses a weekly
 * cumulative board or, when the daily leaderboards feature is on, a daily board after bucketing
 * the user by level. OnOpen selects the first tab on the first open, rechecks Facebook
 * authorization and creates a back-to-home header bound to the close action, so Initialize must
 * run before the first OnOpen.
 */
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View.LeaderboardPanel;

public class LeaderboardsModal : MonoBehaviour, IModal
{
    [SerializeField] private View.Tabs tabs;
    [SerializeField] private AllTimeLeaderboard allTime;
    [SerializeField] private FacebookLeaderboard facebook;
    [SerializeField] private RewardingLeaderboard rewarding;
    [SerializeField] private PrefabInstantiator backToHomeHeaderInstantiator;

    /// <summary>
    /// Set only by OnOpen, so Initialize's setup runs on every call made before the modal first
    /// opens.
    /// </summary>
    private bool initialized;
    private IModalCloseAction closeAction;

    public bool HideWhenOtherModalShowsOnTop => false;
    public NewDismissability Dismissability => NewDismissability.Dismissable;

    public void OnOpen()
    {
        if (!initialized) {
            initialized = true;
            tabs.SelectFirstTab();
        }
        facebook.CheckForAuthorization();
        var backToHomeHeader = backToHomeHeaderInstantiator.Instantiate<View.BackToHomeHeader>();
        backToHomeHeader.Initialize(closeAction.Invoke);
    }

    public void OnClose()
    {
        // Do nothing.
    }

    public void OnDismiss()
    {
        // Do nothing.
    }

    public void Initialize(
        AuthenticationModalActions authModalActions,
        UnityAction<string> transitionToScene,
        UnityAction<LeaderboardStoreHelper> showRewardsModal,
        IModalCloseAction closeAction
    )
    {
        if (!initialized) {
            allTime.Initialize(authModalActions, transitionToScene);
            facebook.Initialize(authModalActions, transitionToScene);

            var helper = new LeaderboardStoreHelper("weekly_cumulative_earned");
            if (Feature.Enabled("daily_leaderboards")) {
                // Bucketing happens before the helper is fetched, so the daily helper reflects the
                // user's current level.
                LeaderboardHelper.BucketUserForDailyLeaderboard(Valrovan.Instance.User.Level);
                helper = LeaderboardHelper.GetDailyLeaderboardStoreHelper();
            }
            rewarding.Initialize(helper, showRewardsModal);

            // The order of adding sets the tab order; rewarding comes first, so SelectFirstTab
            // opens it.
            tabs.Add(rewarding);
            tabs.Add(facebook);
            tabs.Add(allTime);
            this.closeAction = closeAction;
        }
    }
}
