/*
 * Base for an expandable top-bar currency display that moves through a four-state cycle: Closed,
 * Opening, Open, Closing. Subclasses start transitions through Expand and Contract and wire their
 * animator so its completion callbacks reach OnFinishedExpanding and OnFinishedContracting, which
 * settle the state and switch the currency between long and short text. Initialize must run first;
 * it binds the buttons and calls InitializeAnimator. Only the more-info button sets the flag that
 * makes the expand-finished step invoke the onExpand callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
  public abstract class CurrencyBar : MonoBehaviour {
    private enum AnimationState {
      Closed,
      Opening,
      Open,
      Closing
    }

    [SerializeField] private JButton purchaseButton;
    [SerializeField] private JButton moreInfoButton;
    [SerializeField] private CurrencyBarAnimator animator;
    [SerializeField] private TopBarCurrency currency;
    [SerializeField] private float secondsToContractAfter;
    private UnityAction onExpand;
    private UnityAction onFinishedExpanding;
    private UnityAction onFinishedContracting;
    private bool shouldShowClickAnywhereModal;

    private AnimationState animationState = AnimationState.Closed;

    public TopBarCurrency Currency { get { return currency; } }
    public float SecondsToContractAfter { get { return secondsToContractAfter; } }
    /// <summary>
    /// HardCurrencyBar checks these before starting a transition, so a request made while the bar
    /// is mid-animation is ignored.
    /// </summary>
    public bool ReadyToExpand { get { return animationState == AnimationState.Closed; } }
    public bool ReadyToContract { get { return animationState == AnimationState.Open; } }

    protected CurrencyBarAnimator CurrencyBarAnimator {
      get {
        return animator;
      }
    }

    public abstract void InitializeAnimator();

    public void Initialize(UnityAction purchaseButtonAction, UnityAction onExpandAction) {
      purchaseButton.SetAction(purchaseButtonAction);
      moreInfoButton.SetAction(() => {
        shouldShowClickAnywhereModal = true;
        Expand();
      });
      onExpand = onExpandAction;
      InitializeAnimator();
    }

    public void SetOnFinishedExpanding(UnityAction onFinishedExpanding) {
      this.onFinishedExpanding = onFinishedExpanding;
    }

    public void SetOnFinishedContracting(UnityAction onFinishedContracting) {
      this.onFinishedContracting = onFinishedContracting;
    }

    public virtual void Expand(bool showInfoBubble = true) {
      animationState = AnimationState.Opening;
    }

    public virtual void Contract() {
      animationState = AnimationState.Closing;
      // Stops every coroutine running on this component as the bar starts to close.
      StopAllCoroutines();
    }

    public void ShowPurchaseButton() {
      purchaseButton.gameObject.SetActive(true);
    }

    public void HidePurchaseButton() {
      if (purchaseButton != null) { purchaseButton.gameObject.SetActive(false); }
    }

    protected void OnFinishedExpanding() {
      animationState = AnimationState.Open;

      // The flag is cleared before invoking, so onExpand fires once per more-info press and not on
      // expansions started some other way.
      if (onExpand != null && shouldShowClickAnywhereModal) {
        shouldShowClickAnywhereModal = false;
        onExpand.Invoke();
      }
      currency.SetUseLongText(true);
      onFinishedExpanding.SafeInvoke();
    }

    protected void OnFinishedContracting() {
      animationState = AnimationState.Closed;
      Currency.Unpause();
      Currency.SetUseLongText(false);
      onFinishedContracting.SafeInvoke();
    }
  }
}
