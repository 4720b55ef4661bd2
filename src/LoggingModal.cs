/*
 * Wraps another modal and forwards every property and call to it. After the inner modal opens or
 * closes, it logs a shown or hidden event under the given name; dismissal is forwarded without
 * logging.
 */
using UnityEngine;
using UnityEngine.Events;

public class LoggingModal : IModal
{
    private readonly IModal modal;
    private readonly string uiEventName;

    public LoggingModal(IModal modalImpl, string uiEventName)
    {
        this.modal = modalImpl;
        this.uiEventName = uiEventName;
    }

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return modal.HideWhenOtherModalShowsOnTop;
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return modal.Dismissability;
        }
    }

    public void OnOpen()
    {
        modal.OnOpen();
        JeopardyLogger.ModalShown(uiEventName);
    }

    public void OnClose()
    {
        modal.OnClose();
        JeopardyLogger.ModalHidden(uiEventName);
    }

    public void OnDismiss()
    {
        modal.OnDismiss();
    }
}
