/*
 * Close action that dismisses the modal through DefaultModalCloseAction and then runs an extra
 * callback. The callback is called directly, so it must not be null.
 */
using UnityEngine.Events;

public class ExtendedModalCloseAction : IModalCloseAction
{
    private readonly UnityAction doAfterClose;
    private readonly DefaultModalCloseAction defaultCloseAction;

    public ExtendedModalCloseAction(NewModalView view, IModal modal, UnityAction doAfterClose)
    {
        defaultCloseAction = new DefaultModalCloseAction(view, modal);
        this.doAfterClose = doAfterClose;
    }

    public void Invoke()
    {
        defaultCloseAction.Invoke();
        doAfterClose();
    }
}
