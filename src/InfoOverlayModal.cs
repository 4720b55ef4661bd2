/*
 * A dismissable overlay modal that stays shown when another modal opens over it; Initialize stores
 * the close action and the optional dismiss callback that OnOpen and OnDismiss use, so it must run
 * before opening.
 */
using UnityEngine;
using UnityEngine.Events;

public class InfoOverlayModal : MonoBehaviour, IModal
{
    [SerializeField] JButton[] closeButtons;
    private IModalCloseAction closeAction;
    private UnityAction onDismiss;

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
        closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));
    }

    public void OnClose()
    {
    }

    public void OnDismiss() {
        onDismiss.SafeInvoke();
        // Cleared so a repeated dismissal does not rerun the same callback.
        onDismiss = null;
    }

    public void Initialize(IModalCloseAction closeAction, UnityAction onDismiss = null)
    {
        this.closeAction = closeAction;
        this.onDismiss = onDismiss;
    }
}
