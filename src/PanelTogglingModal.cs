/// <summary>
/// Wraps another IModal, passing its properties and OnDismiss straight through, hiding every panel
/// after the wrapped modal opens and updating panel visibility after it closes.
/// </summary>
public class PanelTogglingModal : IModal
{
  private readonly IModal modal;
  private readonly PanelView panelView;

  public PanelTogglingModal(IModal modalImpl, PanelView panelView)
  {
    modal = modalImpl;
    this.panelView = panelView;
  }

  public bool HideWhenOtherModalShowsOnTop { get { return modal.HideWhenOtherModalShowsOnTop; } }

  public NewDismissability Dismissability { get { return modal.Dismissability; } }

  public void OnOpen()
  {
    modal.OnOpen();
    panelView.HideAllPanels();
  }

  public void OnClose()
  {
    modal.OnClose();
    panelView.UpdatePanelVisibility();
  }

  public void OnDismiss()
  {
    modal.OnDismiss();
  }
}
