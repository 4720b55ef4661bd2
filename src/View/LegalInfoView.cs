/*
 * Privacy-policy button and marketing-email checkbox. The toggle flips the flag on the user model,
 * tells the caller the new value and redraws the checkmark.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
  public class LegalInfoView : MonoBehaviour {
    [SerializeField] private JButton privacyPolicyButton;
    [SerializeField] private JButton marketingEmailButton;
    [SerializeField] private GameObject checkmark;
    
    private UnityAction<bool> onMarketingEmailToggleAction;
    private Model.User user;

    public void Initialize(UnityAction showPrivacyPolicyAction, UnityAction<bool> onMarketingEmailToggleAction) {
      this.onMarketingEmailToggleAction = onMarketingEmailToggleAction;

      privacyPolicyButton.SetAction(showPrivacyPolicyAction);
      // The toggle reads the user, so Refresh must run before the first click; until then user is
      // null.
      marketingEmailButton.SetAction(OnMarketingEmailToggle);
    }

    public void Refresh(Model.User user) {
      this.user = user;
      checkmark.SetActive(user.MarketingEmailChecked);
    }

    void OnMarketingEmailToggle() {
      // The model is changed first, so both the callback and the checkmark see the new value.
      user.MarketingEmailChecked = !user.MarketingEmailChecked;
      onMarketingEmailToggleAction(user.MarketingEmailChecked);
      checkmark.SetActive(user.MarketingEmailChecked);
    }
  }
}
