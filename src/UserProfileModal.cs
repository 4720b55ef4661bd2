/*
 * Shows the user profile screen: settings, profile and legal views stacked in a scroll view under
 * a name header. Initialize stores the user and the close action, and it creates and wires the
 * three views once. OnOpen refreshes those views with the current user on every opening, so
 * Initialize must come first. Name changes from the authentication store update the header while
 * the object exists, and OnClose returns the scroll to the top.
 */
using Utilities;
using Model;
using View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UserProfileModal : MonoBehaviour, IModal
{
    /// <summary>
    /// The length passed to TextFormatter.Truncate for the user name shown in the header.
    /// </summary>
    private const int MAX_NAME_LENGTH = 10;

    [SerializeField] private PrefabInstantiator userProfileViewPrefabber;
    [SerializeField] private PrefabInstantiator settingsViewPrefabber;
    [SerializeField] private PrefabInstantiator legalInfoViewPrefabber;
    [SerializeField] private PrefabInstantiator backToHomeHeaderPrefabber;
    [SerializeField] private GameObject downArrows;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Text nameText;

    private User user;
    private IModalCloseAction closeAction;
    
    private SettingsView settingsView;
    private UserProfileView userProfileView;
    private LegalInfoView legalInfoView;

    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public void OnOpen()
    {
        downArrows.SetActive(true);

        settingsView.Refresh(closeAction.Invoke);
        userProfileView.Refresh(UserProfileFactory.Get(user, user.FacebookId));
        legalInfoView.Refresh(user);
        UpdateNameText(user.Name);

        // A header is created on every opening, and its back action closes this modal.
        var backToHomeHeader = backToHomeHeaderPrefabber.Instantiate<BackToHomeHeader>();
        backToHomeHeader.Initialize(closeAction.Invoke);
        
        // Clearing first keeps listeners from piling up across openings. The added listener
        // removes itself, so the down arrows hide on the first scroll change and stay hidden until
        // the next OnOpen.
        scrollRect.onValueChanged.RemoveAllListeners();
        scrollRect.onValueChanged.AddListener(delegate (Vector2 position) {
            scrollRect.onValueChanged.RemoveAllListeners();
            downArrows.gameObject.SetActive(false);
        });
    }

    public void OnClose()
    {
        // A normalized vertical position of 1 is the top of a ScrollRect, and zeroing the velocity
        // stops leftover inertia from moving it after reopening.
        scrollRect.verticalNormalizedPosition = 1f;
        scrollRect.velocity = Vector2.zero;
    }

    public void OnDismiss()
    {

    }

    public void Initialize(
        User user,
        IModalCloseAction closeAction,
        UnityAction showHelpshiftFAQs,
        UnityAction showHelpshiftConversation,
        UnityAction<bool> musicSwitchAction,
        UnityAction<bool> sfxSwitchAction,
        UnityAction showModalFlowForUserReset,
        UnityAction showPrivacyPolicy,
        UnityAction<bool> onMarketingEmailClicked,
        UnityAction<string> transitionToScene,
        AuthenticationModalActions authModalActions)
    {
        this.user = user;
        this.closeAction = closeAction;

        settingsView = settingsViewPrefabber.Instantiate<SettingsView>();
        settingsView.Initialize(
            showHelpshiftFAQs,
            showHelpshiftConversation,
            musicSwitchAction,
            sfxSwitchAction,
            showModalFlowForUserReset,
            transitionToScene,
            authModalActions);

        // The profile view needs no setup here; it gets its data from the Refresh call in OnOpen.
        userProfileView = userProfileViewPrefabber.Instantiate<UserProfileView>();

        legalInfoView = legalInfoViewPrefabber.Instantiate<LegalInfoView>();
        legalInfoView.Initialize(
            showPrivacyPolicy,
            onMarketingEmailClicked);
    }

    #region Monobehaviour

    private void Start()
    {
        AuthenticationStore.OnUserNameUpdate += UpdateNameText;
    }

    private void OnDestroy()
    {
        AuthenticationStore.OnUserNameUpdate -= UpdateNameText;
    }

    #endregion

    private void UpdateNameText(string name)
    {
        nameText.text = TextFormatter.Truncate(name, MAX_NAME_LENGTH) + " " + TranslationStore.GetTranslation("user_profile.profile");
    }
}
