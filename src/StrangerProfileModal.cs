/*
 * Shows another user's profile with a translated name and one close button. Initialize stores the
 * data and close action, and instantiates a profile view with its statistics ribbon hidden. OnOpen
 * refreshes that view from the data.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View;

public class StrangerProfileModal : MonoBehaviour, IModal
{
    [SerializeField] private PrefabInstantiator userProfileViewPrefabber;
    [SerializeField] private Text strangerName;
    [SerializeField] private JButton closeButton;

    private UserProfileData data;
    private IModalCloseAction closeAction;
    private UserProfileView userProfileView;

    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public void Initialize(UserProfileData data, IModalCloseAction closeAction)
    {
        this.data = data;
        this.closeAction = closeAction;

        // A new profile view is instantiated on each Initialize.
        userProfileView = userProfileViewPrefabber.Instantiate<UserProfileView>();
        userProfileView.HideStatisticsRibbon();
    }

    public void OnOpen()
    {
        // The name is formatted through the "stranger.name_honorific" translation, not shown raw.
        strangerName.text = TranslationStore.GetTranslation("stranger.name_honorific", data.Name);
        userProfileView.Refresh(data);
        closeButton.SetAction(closeAction.Invoke);
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }
}
