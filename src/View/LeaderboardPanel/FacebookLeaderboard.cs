/*
 * Tab content for the all-time Facebook leaderboard. Initialize builds the store and the prefabs,
 * sets up the sign-in overlay and then applies the current Facebook authorization. Authorization
 * decides whether the entry list is shown and filled or the overlay is shown instead. Credential
 * updates and the overlay's callback both run OnAuthUpdate. Show reapplies the auth state and logs
 * the visit.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View.Leaderboards;


namespace View.LeaderboardPanel
{
  public class FacebookLeaderboard : MonoBehaviour, ITabContent
  {
    static readonly string LEADERBOARD_TYPE = "all_time_facebook";

    [SerializeField] private Utilities.PrefabInstantiator topSegmentPrefabber;
    [SerializeField] private Utilities.PrefabInstantiator entriesPrefabber;
    [SerializeField] private Utilities.PrefabInstantiator authRequiredPrefabber;

    private Entries entries;
    private FacebookTopSegment topSegment;
    private AuthRequiredOverlay authRequiredOverlay;

    private LeaderboardStoreHelper store;

    private bool authed;

    public Translateable Name { get { return new Translateable("leaderboards.tab_heading.all_time_facebook"); } }
    /// <summary>
    /// This is valid only after Initialize has created entries.
    /// </summary>
    public ScrollRect ScrollRect { get { return entries.ScrollRect; } }
    /// <summary>
    /// The authed flag is refreshed only in Initialize and OnAuthUpdate, not in Show.
    /// </summary>
    public bool HasNotification
    {
      get
      {
        return !authed;
      }
    }

    /// <summary>
    /// Prefabs must exist before the overlay is prepared and before the toggle, because both use
    /// those instances.
    /// </summary>
    public void Initialize(AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene)
    {
      store = new LeaderboardStoreHelper(LEADERBOARD_TYPE);
      InstantiatePrefabs();
      PrepareAuthRequiredOverlay(authModalActions, transitionToScene);
      ToggleAuthBasedComponents();
      authed = Authorized();
    }

    public void Show()
    {
      gameObject.SetActive(true);
      ToggleAuthBasedComponents();
      LogPlayerEnteringScreen();
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    public void CheckForAuthorization()
    {
      // The tab is re-shown only when the user has just become authorized while the overlay is
      // still up and the tab itself is active.
      if (Authorized() && authRequiredOverlay.IsVisible() && IsVisible())
      {
        Show();
      }
    }

    private bool IsVisible()
    {
      return gameObject.activeSelf;
    }

    private void InstantiatePrefabs()
    {
      entries = entriesPrefabber.Instantiate<Entries>();
      topSegment = topSegmentPrefabber.Instantiate<FacebookTopSegment>();
      authRequiredOverlay = authRequiredPrefabber.Instantiate<AuthRequiredOverlay>();
    }

    private void PrepareAuthRequiredOverlay(AuthenticationModalActions authModalActions, UnityAction<string> transitionToScene)
    {
      authRequiredOverlay.Initialize(
        SocialPlatform.Facebook,
        new Translateable("leaderboards.auth_required.title"),
        new Translateable("leaderboards.auth_required.body"),
        ValrovanEmotion.TwoThumbsUp,
        authModalActions,
        transitionToScene,
        OnAuthUpdate, false
      );
    }

    private void OnAuthUpdate()
    {
      authed = Authorized();
      ToggleAuthBasedComponents();
    }

    private bool Authorized()
    {
      return FacebookHelper.GetAuthStatus() == FacebookAuthStatus.FullyAuthorized;
    }

    private void ToggleAuthBasedComponents()
    {
      // When authorized, the overlay is hidden, the top segment refreshes and the entries are
      // shown and filled. Otherwise the entries are hidden and the login-click logging is attached
      // to the overlay's button.
      if (Authorized())
      {
        authRequiredOverlay.Hide();
        topSegment.AfterAuth();
        entries.gameObject.SetActive(true);
        PopulateEntries();
      }
      else
      {
        entries.gameObject.SetActive(false);
        authRequiredOverlay.Show();
        authRequiredOverlay.AddActionToAuthButton(JeopardyLogger.FbLoginButtonClickLeaderboards);
      }
    }

    void Start()
    {
      // Subscribed in Start and removed in OnDestroy, so credential changes only reach a live tab.
      AuthenticationStore.OnCredentialUpdate += OnAuthUpdate;
    }

    void OnDestroy()
    {
      AuthenticationStore.OnCredentialUpdate -= OnAuthUpdate;
    }

    private void PopulateEntries()
    {
      entries.Show(store, LEADERBOARD_TYPE);
    }

    private void LogPlayerEnteringScreen()
    {
      // When unauthorized or before any data arrives, the visit is logged with a null player entry
      // and zero entries.
      Model.LeaderboardEntry playerEntry = null;
      int numEntries = 0;

      if (Authorized())
      {
        LeaderboardPayload.FullBoard data = store.GetData();

        if (data != null)
        {
          numEntries = data.TopEntries.Count;
          playerEntry = data.PlayerEntry;
        }
      }

      JeopardyLogger.VisitedLeaderboard(LEADERBOARD_TYPE, playerEntry, numEntries);
    }
  }
}
