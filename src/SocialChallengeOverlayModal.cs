/*
 * Shows a dismissable overlay whose close buttons all call the close action given to Initialize,
 * and it picks solo-mode or journey-mode content from a feature flag. Initialize must run before
 * OnOpen. The dismiss callback runs at most once per Initialize.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

public class SocialChallengeOverlayModal : MonoBehaviour, IModal
{
    [SerializeField] private JButton[] closeButtons;
    [SerializeField] private GameObject soloModeContent;
    [SerializeField] private GameObject journeyModeContent;

    private IModalCloseAction closeAction;
    private UnityAction onDismiss;
    
    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public void OnOpen()
    {
        closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));
        
        // When "solo_challenge_mode" is enabled, solo content shows and journey content hides;
        // otherwise the reverse.
        var showJourneyContent = !Feature.Enabled("solo_challenge_mode");
        journeyModeContent.SetActive(showJourneyContent);
        soloModeContent.SetActive(!showJourneyContent);
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
        // Cleared after the call, so a second dismiss does nothing until Initialize sets a new
        // callback.
        onDismiss.SafeInvoke();
        onDismiss = null;
    }

    public void Initialize(IModalCloseAction closeAction, UnityAction onDismiss = null)
    {
        this.closeAction = closeAction;
        this.onDismiss = onDismiss;
    }
}
