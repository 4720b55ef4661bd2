/*
 * Presents a player offer with a limited-deal display, a buy button and close buttons. Initialize
 * stores the offer and actions and registers the buttons for ImmediatelyOnClose. OnOpen builds the
 * display, binds the buttons and logs the showing. Update checks every frame for the offer's
 * expiry, and OnDismiss runs the optional callback and logs the dismissal.
 */
using UnityEngine;
using Utilities;

public class OfferModal : MonoBehaviour, IAnimatableModal
{
  [SerializeField] private JButton buyButton;
  [SerializeField] private JButton[] closeButtons;
  [SerializeField] private PrefabInstantiator limitedDealDisplayPrefabber;
  [SerializeField] private ModalContentAnimator animator;

  private Model.PlayerOffer offer;
  private UnityEngine.Events.UnityAction onDismiss;
  private IModalCloseAction buyAction;
  private IModalCloseAction onTimeout;
  private IModalCloseAction closeAction;

  private ButtonRegistry buttonRegistry;

  public bool HideWhenOtherModalShowsOnTop { get { return true; } }

  public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

  public ModalContentAnimator Animator { get { return animator; } }

  public void OnOpen()
  {
    // A new display is instantiated and given the offer on each open.
    var limitedDealDisplay = limitedDealDisplayPrefabber.Instantiate<View.LimitedDealDisplay>();
    limitedDealDisplay.Initialize(offer);

    buyButton.SetAction(buyAction.Invoke);
    closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));

    JeopardyLogger.OfferModalShown(offer.Offer);
  }

  public void OnClose()
  {

  }

  public void OnDismiss()
  {
    onDismiss.SafeInvoke();

    JeopardyLogger.OfferModalDismiss(offer.Offer);
  }

  public void ImmediatelyOnClose()
  {
    buttonRegistry.RemoveActions();
  }

  public void Initialize(Model.PlayerOffer offer, UnityEngine.Events.UnityAction onDismiss, IModalCloseAction buyAction, IModalCloseAction timeoutAction, IModalCloseAction closeAction)
  {
    this.offer = offer;
    this.buyAction = buyAction;
    this.onTimeout = timeoutAction;
    this.closeAction = closeAction;
    this.onDismiss = onDismiss;

    buttonRegistry = new ButtonRegistry(buyButton, closeButtons);
  }

  private void Update()
  {
    // Does nothing until Initialize supplies an offer and a timeout action.
    if (offer != null && onTimeout != null && offer.Expired)
    {
      onTimeout.Invoke();
      // Cleared after firing, so the timeout action runs once per Initialize.
      onTimeout = null;
    }
  }
}
