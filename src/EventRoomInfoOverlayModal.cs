/*
 * Dismissable event-room info overlay that hides when another modal opens on top of it. Initialize
 * stores the close action and, when an event is given, sets the points image to that event's icon.
 * OnOpen then binds the close button to the stored action, so Initialize must be called first.
 */
using UnityEngine;
using UnityEngine.UI;

using Model;

public class EventRoomInfoOverlayModal : MonoBehaviour, IModal
{
    #region Variables

    [SerializeField]
    private JButton closeButton;

    [SerializeField]
    private Image eventPoints;

    private IModalCloseAction closeAction;

    #endregion

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return true;
        }
    }

    #region Public Methods

    public void OnOpen()
    {
        closeButton.SetAction(closeAction.Invoke);
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }
    public void Initialize(IModalCloseAction closeAction, Model.Event activeEvent)
    {
        this.closeAction = closeAction;

        // With a null event, the image keeps whatever sprite it already had.
        if (activeEvent != null)
        {
            eventPoints.sprite = activeEvent.Icon();
        }
    }

    #endregion

}
