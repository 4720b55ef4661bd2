/// <summary>
/// Close action that asks the view to dismiss its modal as if the user had requested it.
/// </summary>
public class DefaultModalCloseAction : IModalCloseAction
{
    private readonly NewModalView view;
    private readonly IModal modal;

    public DefaultModalCloseAction(NewModalView view, IModal modal)
    {
        this.view = view;
        this.modal = modal;
    }

    public void Invoke()
    {
        view.DismissByUserRequest(modal);
    }
}
