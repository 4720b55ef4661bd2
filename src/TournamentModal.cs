/*
 * Shows a tournament screen with a themed background, a countdown clock, a play button, and
 * current and past leaderboards. Initialize only stores the user, the tournament and the
 * callbacks, so it must run before OnOpen. OnOpen applies the theme, tries a bucket assignment,
 * builds the view and wires the info and close buttons. InitializeView is the one rebuild path:
 * OnOpen reaches it, Update reaches it when the tournament's Active flag flips, and so does a
 * successful bucketing event. The static store events that report bucketing are subscribed in
 * Start and removed in OnDestroy.
 */
using System.Runtime.CompilerServices;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;

public class TournamentModal : MonoBehaviour, IModal
{
    [SerializeField] private PrefabInstantiator clockPrefabber;
    [SerializeField] private PrefabInstantiator playButtonPrefabber;
    [SerializeField] private TournamentLeaderboards leaderboards;
    [SerializeField] private JButton infoButton;
    [SerializeField] private TournamentModalTheme theme;
    [SerializeField] private JButton closeButton;

    private ClockWithInfoText timeLeft;
    private CurrencyButton playButton;

    private UnityAction<LeaderboardStoreHelper, string> showMoreRewardsAction;
    private UnityAction<ModalData> showErrorMessageAction;

    private User user;
    private Tournament tournament;

    private IModalCloseAction closeAction;
    private UnityAction infoAction;
    private UnityAction playAction;

    /// <summary>
    /// Holds the Active value seen at the last InitializeView; Update compares against it so the
    /// view is rebuilt once per flip, not every frame.
    /// </summary>
    private bool usedToBeActive;
    
    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public void OnOpen()
    {
        theme.Initialize(tournament);
        // HandleSuccessfulBucketing and HandleFailedBucketing react to the store's bucketing
        // events, and may rebuild this view or ask for an error modal.
        TournamentHelper.AttemptBucketAssign(tournament, user.Level);

        InitializeView();

        infoButton.SetAction(infoAction);
        // closeAction must be non-null at this point, because its Invoke method is read here to
        // bind the button.
        closeButton.SetAction(closeAction.Invoke);

        JeopardyLogger.TournamentRoomEnter(tournament);
    }

    public void OnClose()
    {

    }

    public void OnDismiss()
    {

    }

    public void Initialize(
        User user,
        Tournament tournament,
        IModalCloseAction closeAction,
        UnityAction infoAction,
        UnityAction playAction,
        UnityAction<LeaderboardStoreHelper, string> showMoreRewardsAction,
        UnityAction<ModalData> showErrorMessageAction)
    {
        this.user = user;
        this.tournament = tournament;
        this.showMoreRewardsAction = showMoreRewardsAction;
        this.showErrorMessageAction = showErrorMessageAction;
        this.closeAction = closeAction;
        this.playAction = playAction;
        this.infoAction = infoAction;
    }

    /// <summary>
    /// Lets callers remove the play button from outside; a later InitializeView, from Update or
    /// from bucketing, builds the button again if the tournament is active and has a current
    /// participation.
    /// </summary>
    public void SetPlayButtonUninteractable()
    {
        InitializeNonInteractablePlayButton();
    }

    private void InitializeView()
    {
        // Recorded before anything else so that Update stops seeing a mismatch once this rebuild
        // has started.
        usedToBeActive = tournament.Active;

        int userLevel = user.Level;
        PlayerTournamentParticipation currentParticipation = GetCurrentParticipation();
        PlayerTournamentParticipation pastParticipation = GetPastParticipationOrCreateFake(userLevel);

        InitializeClock();
        InitializePlayButton(currentParticipation);
        InitializeAndShowLeaderboards(currentParticipation, pastParticipation);
    }

    private void InitializeAndShowLeaderboards(
        PlayerTournamentParticipation current,
        PlayerTournamentParticipation past)
    {
        // Wraps the store-level callback so each rewards click also passes the tournament
        // reference and logs the clicked leaderboard type.
        UnityAction<LeaderboardStoreHelper> onRewardsClicked = 
            store =>
            {
                this.showMoreRewardsAction.Invoke(store, tournament.Reference);
                
                JeopardyLogger.TournamentRewardsButtonClick(tournament, store.LeaderboardType);
            };

        leaderboards.Initialize(current, past, onRewardsClicked);
        leaderboards.Show();
    }

    private void InitializeClock()
    {
        if (tournament.Active)
            InitializeTimeLeft();
        else
            InitializeTimeUntilNextTournament();
    }

    private void InitializePlayButton(PlayerTournamentParticipation current)
    {
        // The button is playable only when there is a current participation and the tournament is
        // active; in every other case the button object is destroyed instead.
        if (current != null && tournament.Active)
        {
            InitializePlayButton(current, () =>
            {
                playAction.SafeInvoke();
                
                JeopardyLogger.TournamentPlayButtonClick(tournament);
            });
        }
        else
        {
            InitializeNonInteractablePlayButton();
        }
    }

    private void InitializePlayButton(PlayerTournamentParticipation participation, UnityAction onClick)
    {
        // The cost comes from a game charger built from this tournament and participation, so the
        // button shows the item and amount that charger reports.
        var gameCharger = new Game.TournamentGameCharger(tournament, participation);
        var cost = gameCharger.Cost;

        playButton = playButtonPrefabber.Instantiate<CurrencyButton>();
        playButton.Initialize(onClick, new Translateable("play"), cost.ItemReference, cost.Amount);
    }

    private void InitializeTimeLeft()
    {
        timeLeft = clockPrefabber.Instantiate<ClockWithInfoText>();
        timeLeft.gameObject.SetActive(true);
        // The lambda reads SystemTime.Now on each call, so the clock recomputes EndDate minus now
        // as it ticks instead of keeping the value from setup.
        timeLeft.Initialize(() => tournament.EndDate - SystemTime.Now);
        timeLeft.SetInfoText("tournament_modal.time_remaining");
        timeLeft.StartTicking();
    }

    private PlayerTournamentParticipation GetCurrentParticipation()
    {
        return TournamentHelper.GetCurrentParticipation(tournament);
    }

    private PlayerTournamentParticipation GetPastParticipationOrCreateFake(int userLevel)
    {
        return TournamentHelper.GetPastParticipationOrCreateFake(tournament, userLevel);
    }

    private void InitializeNonInteractablePlayButton()
    {
        playButtonPrefabber.DestroyObject();
        playButton = null;
    }
    
    private void InitializeTimeUntilNextTournament()
    {
        timeLeft = clockPrefabber.Instantiate<ClockWithInfoText>();

        // The clock appears only when a leaderboard exists and the start lies in the future;
        // otherwise it is hidden and never initialized or started.
        bool showClock = tournament.TournamentLeaderboard != null &&
                         tournament.StartDate > SystemTime.Now;
        timeLeft.gameObject.SetActive(showClock);

        if (!showClock) return;

        timeLeft.Initialize(() => tournament.StartDate - SystemTime.Now);
        timeLeft.SetInfoText("tournament_modal.time_until_next");
        timeLeft.StartTicking();
    }

    private void HandleSuccessfulBucketing(PlayerTournamentParticipation participation)
    {
        // The average score of the participation's last unlocked stage is logged together with the
        // assignment.
        float avgScore = StageStore.Get(participation.LastUnlockedStageReference).Stats.AverageScore;

        JeopardyLogger.TournamentBucketAssign(participation.Tournament, participation, avgScore);

        // Logging happens even while the modal is hidden, but the view is rebuilt only when the
        // object is active in the hierarchy.
        if (!gameObject.activeInHierarchy) return;

        InitializeView();
    }

    private void HandleFailedBucketing()
    {
        // An error modal is requested only while this modal is on screen.
        if (!gameObject.activeInHierarchy) return;

        ModalData data = new ModalDataBuilder()
            .Title("tournament_modal.error.title")
            .Description("tournament_modal.error.description")
            .ValrovanEmotion(ValrovanEmotion.PointingRedTie)
            .Build();

        showErrorMessageAction.Invoke(data);
    }

    #region Monobehaviour

    private void Start()
    {
        // These store events are static, so the subscriptions would outlive a destroyed modal if
        // OnDestroy did not remove them.
        PlayerTournamentParticipationStore.BucketingSuccessEvent += HandleSuccessfulBucketing;
        PlayerTournamentParticipationStore.BucketingFailedEvent += HandleFailedBucketing;
    }

    private void OnDestroy()
    {
        PlayerTournamentParticipationStore.BucketingSuccessEvent -= HandleSuccessfulBucketing;
        PlayerTournamentParticipationStore.BucketingFailedEvent -= HandleFailedBucketing;
    }

    private void Update()
    {
        // Update can run before Initialize has supplied a tournament.
        if (tournament == null)
        {
            return;
        }

        if (usedToBeActive != tournament.Active)
        {
            InitializeView();
        }
    }

    #endregion
}
