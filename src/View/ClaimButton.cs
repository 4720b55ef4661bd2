/*
 * Button that shows a claimable amount formatted as cash and runs the given callback on click. It
 * also exposes its currency animator to callers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class ClaimButton : MonoBehaviour
    {
        [SerializeField]
        private JButton button;
        [SerializeField]
        private CurrencyAnimator currencyAnimator;
        [SerializeField]
        private Text claimableAmountText;

        public void Initialize(int quantity, UnityAction onClick)
        {
            claimableAmountText.text = TextFormatter.Cash(quantity);
            button.SetAction(onClick);
        }

        public CurrencyAnimator Animator
        {
            get { return currencyAnimator; }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void SetEnabled(bool enabled)
        {
            // Only interactability changes; the object stays visible.
            button.Interactable = enabled;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Disable()
        {
            // Has the same effect as SetEnabled(false).
            button.Interactable = false;
        }
    }
}
