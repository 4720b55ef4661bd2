/*
 * Activates the modal and binds its close button to the Close action, ignoring the object
 * argument. AfterClickAction lists two values, StayOpen and Close.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class ClickAnywhereModal : Modal<object>
{
    public enum AfterClickAction
    {
        StayOpen,
        Close
    }

    public override void Show(object obj, Dictionary<Utilities.ModalAction, UnityAction> actions)
    {
        gameObject.SetActive(true);
        CloseButton.SetAction(actions[Utilities.ModalAction.Close]);
    }
}
