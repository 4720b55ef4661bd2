/*
 * Close action that force-closes the modal through the view, then runs the optional doAfter
 * callback. SafeInvoke lets doAfter stay at its null default.
 */
using UnityEngine.Events;

public class ForceModalCloseAction : IModalCloseAction
{
    private readonly NewModalView view;
    private readonly IModal modal;
    private readonly UnityAction doAfter;

    public ForceModalCloseAction(NewModalView view, IModal modal, UnityAction doAfter = null)
    {
        this.view = view;
        this.modal = modal;
        this.doAfter = doAfter;
    }

    public void Invoke()
    {
        view.ForceClose(modal);
        doAfter.SafeInvoke();
    }
}
