/*
 * Provides the all-time tab of a leaderboard panel. Initialize must run before Show or Hide: it
 * instantiates the entries list and the top segment, and it creates the store that Show reads
 * from. It also passes the player's stored score to the top segment, or 0 when there is no entry.
 * Show reveals the tab, fills the entries from the store and logs the visit with the player's
 * entry.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View.Leaderboards;

namespace View.LeaderboardPanel
{
  public class AllTimeLeaderboard : MonoBehaviour, ITabContent
  {
    [SerializeField] private PrefabInstantiator entriesPrefabber;
    [SerializeField] private PrefabInstantiator allTimeLbButtonsPrefabber;

    private static readonly string LEADERBOARD_TYPE = "all_time";

    private Entries entries;
    private AllTimeTopSegment allTimeTopSegment;
    private LeaderboardStoreHelper store;

    public Translateable Name { get { return new Translateable("leaderboards.tab_heading.all_time"); } }
    /// <summary>
    /// Reads from the instantiated entries, so this is only valid after Initialize.
    /// </summary>
    public ScrollRect ScrollRect { get { return entries.ScrollRect; } }
    public bool HasNotification { get { return false; } }

    public void Initialize(AuthenticationModalActions authModalActions, UnityEngine.Events.UnityAction<string> transitionToScene)
    {
      InstantiatePrefabs();

      this.store = new LeaderboardStoreHelper(LEADERBOARD_TYPE);
      Model.LeaderboardEntry playerEntry = this.store.GetPlayerEntry();

      var playerScore = playerEntry == null ? 0 : playerEntry.Score;

      allTimeTopSegment.Initialize(authModalActions, transitionToScene, playerScore);
    }

    public void Show()
    {
      gameObject.SetActive(true);
      entries.ShowSlowly(store, LEADERBOARD_TYPE);

      var myEntry = store.GetPlayerEntry();
      JeopardyLogger.VisitedLeaderboard(LEADERBOARD_TYPE, myEntry);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
      entries.Hide();
    }

    private void InstantiatePrefabs()
    {
      entries = entriesPrefabber.Instantiate<Entries>();
      allTimeTopSegment = allTimeLbButtonsPrefabber.Instantiate<AllTimeTopSegment>();
    }
  }
}
