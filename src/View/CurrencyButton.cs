/*
 * Sets up a priced button either as clickable, showing a currency icon and amount, or as a plain
 * disabled label without the price.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class CurrencyButton : MonoBehaviour
    {
        [SerializeField]
        private JButton button;
        [SerializeField]
        private Text label;
        [SerializeField]
        private GameObject currencyInfoContainer;
        [SerializeField]
        private Image currencyIcon;
        [SerializeField]
        private Text currencyAmount;

        /// <summary>
        /// The icon is loaded from Resources at the path Gilbert.PathCombine builds from Images,
        /// Items and the currency name; the amount is formatted by TextFormatter.Cash with 2, and
        /// the button is re-enabled in case it was disabled.
        /// </summary>
        public void Initialize(UnityAction onClick, Translateable label, string currency, int amount)
        {
            this.button.SetAction(onClick);
            this.label.text = label.Translate().ToUpper();
            currencyIcon.sprite = Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Items", currency));
            currencyAmount.text = TextFormatter.Cash(amount, 2);
            currencyInfoContainer.SetActive(true);
            this.button.Interactable = true;
        }

        /// <summary>
        /// Unlike Initialize, the label is not upper-cased and no click action is set.
        /// </summary>
        public void InitializeNonInteractable(Translateable label)
        {
            this.label.text = label.Translate();
            currencyInfoContainer.SetActive(false);
            SetUninteractable();
        }

        public void SetUninteractable()
        {
            this.button.Interactable = false;
        }
    }
}
