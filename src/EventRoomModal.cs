/*
 * Runs the event room modal. Initialize stores the data and callbacks and captures the animator's
 * original values. Each OnOpen creates a progression view, plays the flip-in, and fills the
 * rewards, betting and leaderboards. It uses a first-time flag that makes the first play of a
 * non-premium event free and hides the leaderboards. The play button places the selected bet, logs
 * the click and submits. Update closes the modal through the first close button once the event is
 * no longer active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using Model;
using View;
using Utilities;
using Stage = Model.Stage;

public class EventRoomModal : MonoBehaviour, IModal
{
    #region Variables

    [SerializeField]
    private JButton playButton;

    [SerializeField]
    private JButton[] closeButtons;

    [SerializeField]
    private JButton infoButton;

    [SerializeField]
    private EventBetting betting;

    [SerializeField]
    private EventRoomLeaderboards leaderboards;

    [SerializeField]
    private Text eventName;

    [SerializeField]
    private PrefabInstantiator prefabber;

    [SerializeField]
    private GameObject freeGameMessage;

    [SerializeField]
    private GenericShineAnimator shineAnimator;

    private EventProgression progression;
    private EventProgressionAnimator progressionAnimator;
    private AuthenticationModalActions authModalActions;

	private Stage stage;
	private User user;
    private Model.Event activeEvent;

    private UnityAction<int> betAction;
    private UnityAction<string> transitionToScene;

    /// <summary>
    /// Index reported by EventBetting and passed to betAction by the play button. It starts at 0
    /// and is not reset in OnOpen.
    /// </summary>
    private int selectedBetTier;

	private bool firstTimePlaying;
	private bool premiumEvent;

    [SerializeField]
    private EventRoomModalContentAnimator animator;

	private EventRoomModalData data;
	private ButtonRegistry buttonRegistry;

    private IModalCloseAction closeAction;
    private UnityAction submitAction;
    private UnityAction infoButtonAction;
    #endregion

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// A new list is built on every access; it reads progression, so it is valid only after OnOpen
    /// has created it.
    /// </summary>
    public List<ModalShowableObject> ObjectsToShowInInfoOverlay
    {
        get
        {
            return new List<ModalShowableObject>
            {
                new ModalShowableObject(betting.gameObject, false),
                new ModalShowableObject(progression.gameObject, false),
            };
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }
    #region Public Methods

    public void Initialize(EventRoomModalData data,
                           AuthenticationModalActions authModalActions,
                           UnityAction<string> transitionToScene,
                           UnityAction<int> betAction,
                           UnityAction submitAction,
                           IModalCloseAction closeAction,
                           UnityAction infoButtonAction)
    {
        this.data = data;
        this.transitionToScene = transitionToScene;
        this.authModalActions = authModalActions;

        this.betAction = betAction;

        this.submitAction = submitAction;
        this.closeAction = closeAction;

        this.infoButtonAction = infoButtonAction;

        animator.Initialize();
    }

    public void OnOpen()
    {
        // A fresh progression prefab is instantiated on each open. PrepareRewards needs both this
        // component and its animator to be set here.
        progression = prefabber.Instantiate<EventProgression>();
        progressionAnimator = prefabber.InstantiatedObject.GetComponent<EventProgressionAnimator>();

        stage = data.Stage;
        user = data.User;

        animator.Show(() => { MasterAudio.FireCustomEvent("eventCardZoom", Vector3.zero); });
        shineAnimator.StartIdleAnimation();

        activeEvent = stage.ActiveEvent;
		eventName.text = stage.Name.ToUpper();

		// Both flags must be set before the Prepare calls below, because betting, leaderboards and
		// the free message read them.
		premiumEvent = stage.IsPremium;
		firstTimePlaying = EventHelper.ShowFirstEventPlayMessage(user, stage);

		JeopardyLogger.EventRoomEnter(activeEvent);

		if (firstTimePlaying)
		{
			JeopardyLogger.EventRoomFTUEAppear(EventExtensions.LoggingReference(activeEvent), "betting_screen");
		}

        PrepareRewards();
        PrepareBetting();
        PrepareLeaderboards();

		// The free message shows only for a first play of a non-premium event; a first play of a
		// premium event shows neither the message nor free betting.
		freeGameMessage.SetActive(firstTimePlaying && !premiumEvent);

        playButton.SetAction(() =>
        {
			// The bet is placed with the current tier before logging and submitting, so
			// submitAction runs after betAction.
			betAction(selectedBetTier);
            JeopardyLogger.EventRoomPlayButtonClick(EventExtensions.LoggingReference(activeEvent));

			submitAction();
        });

        foreach(var button in closeButtons)
        {
            button.SetAction(() =>
            {
                // Logs stage.ActiveEvent as it is at click time, not the activeEvent cached during
                // OnOpen.
                JeopardyLogger.EventRoomCloseButtonClick(stage.ActiveEvent);
                closeAction.Invoke();
            });
        }

        infoButton.SetAction(infoButtonAction);
    }

    public void OnClose()
    {
        // Runs the caller's hook from the data before the shine animation stops.
        data.BeforeHideAction();
        shineAnimator.StopIdleAnimation();
    }

    public void OnDismiss()
    {
    }

	#endregion

	#region Private Methods

	private void PrepareRewards()
    {
        progressionAnimator.Disable();
        // Progression is filled from the stored participation and reward list for the event's
        // reference. Its animator is disabled first.
        progression.Initialize(PlayerEventParticipationStore.Get(activeEvent.Reference), EventStore.GetRewards(activeEvent.Reference));
    }

    private void PrepareBetting()
    {
		var bets = EventStore.GetBetTiersList();

        betting.Initialize(user, stage, bets, (index) =>
        {
            // The currency sound plays only when the tier actually changes. Choosing the same
            // index again is still logged.
            if (index != selectedBetTier)
            {
                MasterAudio.FireCustomEvent("currencyTween", Vector3.zero);
            }
            
            selectedBetTier = index;

            JeopardyLogger.EventRoomBetButtonClick(activeEvent, index);
        });

		betting.ShowAsFree(firstTimePlaying && !premiumEvent);
    }

    private void PrepareLeaderboards()
    {
        leaderboards.Prepare(activeEvent, stage, authModalActions, transitionToScene);
        // Leaderboards are hidden during the first play and shown otherwise.
        leaderboards.gameObject.SetActive(!firstTimePlaying);
    }

    /// <summary>
    /// Polled every frame. Before OnOpen sets activeEvent it does nothing; once the event is
    /// inactive it clicks the first close button, which runs that button's logging and close
    /// action. This needs closeButtons to have at least one element.
    /// </summary>
    private void Update()
    {
        if (activeEvent == null)
        {
            return;
        }

        if (!activeEvent.Active)
        {
            closeButtons[0].InvokeAction();
        }
    }

    #endregion
    

}
