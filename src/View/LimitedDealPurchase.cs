/*
 * Shows one item of a limited deal, with its icon loaded from Resources by item reference and its
 * quantity formatted as cash.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class LimitedDealPurchase : MonoBehaviour {
      [SerializeField] private Text quantity;
      [SerializeField] private Image icon;

      public void Initialize(string itemReference, int quantity) {
        icon.sprite = Resources.Load<Sprite>("Images/Items/" + itemReference);
        this.quantity.text = TextFormatter.Cash(quantity);
      }
    }
}
