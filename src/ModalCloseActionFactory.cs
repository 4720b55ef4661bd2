/*
 * Picks a close action for a wrapped modal: DefaultModalCloseAction when doAfter is null,
 * otherwise ExtendedModalCloseAction carrying doAfter.
 */
using UnityEngine.Events;

public static class ModalCloseActionFactory
{
    public static IModalCloseAction CreateCloseAction(NewModalView modalView, IModal wrappedModalToClose,
        UnityAction doAfter = null)
    {
        return doAfter == null ? new DefaultModalCloseAction(modalView, wrappedModalToClose) :
            new ExtendedModalCloseAction(modalView, wrappedModalToClose, doAfter);
    }
}
