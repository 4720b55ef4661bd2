/*
 * Shows the currency pot's fill, countdown and amount, and animates collected currency into the
 * top bar. Initialize must run first: it binds the top bar and aims the animatable icon at the top
 * bar's soft currency. Update polls the stores every frame. It redraws text, look and icon only
 * when the seconds left change or the server time has just become available, and it moves the
 * slider every frame. SetClaimAction routes taps to claiming or to the bank modal.
 */
namespace View {
  using System;
  using Events;
  using Model;
  using UnityEngine;
  using UnityEngine.Events;
  using UnityEngine.UI;
  using Utilities;

  public class MoneyPot : MonoBehaviour {
    enum ClaimableState { Ready, Waiting }
    enum MoneyPotIconTypes { Small, Medium, Large, Ready }

    [SerializeField] private Slider slider;
    [SerializeField] private JButton claimButton;
    [SerializeField] private CurrencyAnimator animatableIcon;
    [SerializeField] private Text timeRemainingText;
    [SerializeField] private GameObject timer;
    [SerializeField] private GameObject waitingBackground;
    [SerializeField] private GameObject readyBackground;
    [SerializeField] private GameObject smallIcon;
    [SerializeField] private GameObject mediumIcon;
    [SerializeField] private GameObject largeIcon;
    [SerializeField] private GameObject readyIcon;
    [SerializeField] private GameObject amountTextBackground;
    [SerializeField] private Text amountText;
    [SerializeField] private Color amountColorPotNotFull;
    [SerializeField] private Color amountColorPotFull;
    [SerializeField] private JButton gemButton;

    private TopBar topBar;
    /// <summary>
    /// Starts false, so the first online frame always refreshes the display even if the seconds
    /// left did not change.
    /// </summary>
    private bool lastOnline;
    private int lastSecondsLeft;
    private UnityAction showJDBankModal;

    public JButton ClaimButton {
      get { return claimButton; }
    }

    public GameObject AnimatableIcon {
      get { return animatableIcon.gameObject; }
    }

    public void Initialize(TopBar topBar, UnityAction showJDBankModal) {
      this.topBar = topBar;
      this.animatableIcon.Initialize(true, this.topBar.SoftCurrency.RectTransform);
      this.showJDBankModal = showJDBankModal;
    }

    public void AnimateIcon(int increase, UnityAction onAnimationComplete) {
      // Steps run in order: reset and fade in the icon, then expand the soft-currency display, fly
      // the icon to it, tween the amount by increase and contract. Nothing queued plays until
      // topBar.Animate is called.
      var currencyProperties = new CurrencyTextAnimPropertiesBuilder().AmountChangedBy(increase).Build();
      animatableIcon.SetToOriginalPosition();
      animatableIcon.PopAndFadeIn(() => {
        topBar.QueueExpandSoft();
        topBar.QueueTweenIconToSoft(animatableIcon);
        topBar.QueueTweenSoft(currencyProperties);
        topBar.QueueContractSoft(()=>{
          // The icon is hidden only after contraction, then the caller's callback runs.
          animatableIcon.gameObject.SetActive(false);
          onAnimationComplete.SafeInvoke();
        });
        topBar.Animate();
      });
    }

    public void SetClaimAction(UnityAction claimAction) {
      claimButton.SetAction(() => {
        // Claimability is checked at tap time, not when the action is set; a pot that is not ready
        // opens the bank modal instead.
        if (CurrencyPotStore.IsClaimable) {
          claimAction();
        } else {
          showJDBankModal();
        }
      });
      // The gem button always opens the bank modal.
      gemButton.SetAction(showJDBankModal);
    }

    private void Start() {
      // Seeds the change check so the first frame compares against the current value.
      lastSecondsLeft = CurrencyPotStore.SecondsLeftToClaim;
    }

    private void Update() {
      var online = Valrovan.HasServerTime;
      var secondsLeft = CurrencyPotStore.SecondsLeftToClaim;

      if (online) {
        // Redraws when the countdown ticked or the connection just came back.
        if (secondsLeft != lastSecondsLeft || (online && !lastOnline)) {
          amountText.text = TextFormatter.Commas(CurrencyPotStore.FullPotAmount);

          // set ready or waiting
          if (CurrencyPotStore.IsClaimable) {
            SetReadyOrWaitingLook(ClaimableState.Ready);
            amountText.color = amountColorPotFull;
            amountTextBackground.SetActive(false);
          } else {
            SetReadyOrWaitingLook(ClaimableState.Waiting);
            amountText.color = amountColorPotNotFull;
            amountTextBackground.SetActive(true);
            // Seconds become a TimeSpan, e.g. 3725 seconds is 1 hour, 2 minutes, 5 seconds.
            timeRemainingText.text = TextFormatter.DurationHHMMSS(new TimeSpan(0, 0, CurrencyPotStore.SecondsLeftToClaim));
          }

          // A ready pot overrides fill; otherwise fill 0.1 shows Small, 0.3 Medium and 0.6 Large.
          if (CurrencyPotStore.IsClaimable) {
            SetIconFor(MoneyPotIconTypes.Ready);
          } else if (CurrencyPotStore.CurrentFillPercent < 0.25f) {
            SetIconFor(MoneyPotIconTypes.Small);
          } else if (CurrencyPotStore.CurrentFillPercent < 0.5f) {
            SetIconFor(MoneyPotIconTypes.Medium);
          } else {
            SetIconFor(MoneyPotIconTypes.Large);
          }
        }
        // Runs every online frame for smooth fill. Lerp clamps the percent to 0–1, e.g. min 0, max
        // 100 and 0.4 give 40.
        slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, CurrencyPotStore.CurrentFillPercent);
      } else {
        // Offline only swaps the amount text; the slider, icons and look keep their last state.
        amountText.text = TranslationStore.GetTranslation("offline");
      }
      // Stored for next frame's change check.
      lastOnline = online;
      lastSecondsLeft = secondsLeft;
    }

    private void SetReadyOrWaitingLook(ClaimableState claimState) {
      var isReadyLook = claimState == ClaimableState.Ready;
      timer.SetActive(!isReadyLook);
      waitingBackground.SetActive(!isReadyLook);
      readyBackground.SetActive(isReadyLook);
    }

    private void SetIconFor(MoneyPotIconTypes type) {
      // Exactly one icon is active for any type.
      smallIcon.SetActive(type == MoneyPotIconTypes.Small);
      mediumIcon.SetActive(type == MoneyPotIconTypes.Medium);
      largeIcon.SetActive(type == MoneyPotIconTypes.Large);
      readyIcon.SetActive(type == MoneyPotIconTypes.Ready);
    }

    private void OnDestroy() {
        smallIcon = null;
        mediumIcon = null;
        largeIcon = null;
    }
  }
}
