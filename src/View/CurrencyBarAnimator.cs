/*
 * Drives the currency bar animations through one Unity Animator, with a separate set of callbacks
 * for the soft and the hard currency. The Expand and Contract methods only fire the matching
 * Animator trigger; completion arrives through the private OnFinished methods. Each of those first
 * runs and clears its one-shot "next" callback, if one is set, and then runs the persistent
 * callback given to InitializeForSoftCurrency or InitializeForHardCurrency. The matching
 * Initialize call has to happen before any completion arrives, because the persistent callbacks
 * are invoked without a null check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
  public class CurrencyBarAnimator : MonoBehaviour {
    [SerializeField] private Animator animator;

    private UnityAction onFinishedExpandingSoftCurrency;
    private UnityAction onFinishedContractingSoftCurrency;

    private UnityAction onFinishedExpandingHardCurrency;
    private UnityAction onFinishedContractingHardCurrency;

    private UnityAction onNextFinishedExpandingSoftCurrency;
    private UnityAction onNextFinishedContractingSoftCurrency;

    private UnityAction onNextFinishedExpandingHardCurrency;
    private UnityAction onNextFinishedContractingHardCurrency;

    public void InitializeForSoftCurrency(UnityAction onFinishedExpanding, UnityAction onFinishedContracting) {
      onFinishedExpandingSoftCurrency = onFinishedExpanding;
      onFinishedContractingSoftCurrency = onFinishedContracting;
    }

    public void InitializeForHardCurrency(UnityAction onFinishedExpanding, UnityAction onFinishedContracting) {
      onFinishedExpandingHardCurrency = onFinishedExpanding;
      onFinishedContractingHardCurrency = onFinishedContracting;
    }

    public void ExpandHardCurrency() {
      // Setting the trigger only requests the transition; the bar's state changes when the
      // matching completion method runs, not here.
      animator.SetTrigger("ExpandHardCurrency");
    }

    public void ContractHardCurrency() {
      animator.SetTrigger("ContractHardCurrency");
    }

    public void ExpandSoftCurrency() {
      animator.SetTrigger("ExpandSoftCurrency");
    }

    public void ContractSoftCurrency() {
      animator.SetTrigger("ContractSoftCurrency");
    }

    private void OnFinishedExpandingSoftCurrency() {
      if (onNextFinishedExpandingSoftCurrency != null) {
        onNextFinishedExpandingSoftCurrency();
        // Cleared right after running so it applies to a single completion, while the persistent
        // callback below runs on every one.
        onNextFinishedExpandingSoftCurrency = null;
      }
      onFinishedExpandingSoftCurrency();
    }

    private void OnFinishedContractingSoftCurrency() {
      if (onNextFinishedContractingSoftCurrency != null) {
        onNextFinishedContractingSoftCurrency();
        onNextFinishedContractingSoftCurrency = null;
      }
      onFinishedContractingSoftCurrency();
    }

    private void OnFinishedExpandingHardCurrency() {
      if (onNextFinishedExpandingHardCurrency != null) {
        onNextFinishedExpandingHardCurrency();
        onNextFinishedExpandingHardCurrency = null;
      }
      onFinishedExpandingHardCurrency();
    }

    private void OnFinishedContractingHardCurrency() {
      if (onNextFinishedContractingHardCurrency != null) {
        onNextFinishedContractingHardCurrency();
        onNextFinishedContractingHardCurrency = null;
      }
      onFinishedContractingHardCurrency();
    }
  }
}
