/*
 * Renders one store item from a Model.Purchase. It shows the icon and name, output quantities, a
 * savings badge and an optional no-ads perk. The price is a store price string for in-app
 * purchases, or otherwise a comma-formatted cost with the input currency's icon. The buy button
 * calls back with the purchase. Sprites are loaded from Resources by reference, and their textures
 * are unloaded on destroy.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using TMPro;
using System.Linq;

namespace View
{
  public class Purchase : MonoBehaviour
  {

    #region Inspector

    [SerializeField] private Text quantity;
    [SerializeField] private Text priceText;
    [SerializeField] private Image icon;
    [SerializeField] private JButton buyButton;
    [SerializeField] private Text name;
    [SerializeField] private Image inputIcon;
    [SerializeField] private Sparkles sparkles;
    [SerializeField] private TextMeshProUGUI savings;
    [SerializeField] private GameObject savingsContainer;
    [SerializeField] private GameObject noAdsPerkContainer;

    private Model.Purchase purchase;

    #endregion


    #region Lifecycle

    public void Set(bool adsOnForUser, Model.Purchase purchase, UnityEngine.Events.UnityAction<Model.Purchase> purchaseAction)
    {
      this.purchase = purchase;

      sparkles.Sparkle();

      icon.sprite = Resources.Load<Sprite>("Images/Store/" + purchase.Reference);
      name.text = purchase.Name;

      if (purchase.InAppPurchase)
      {
        // The input icon is destroyed rather than hidden; OnDestroy's null check allows for that.
        Destroy(inputIcon.gameObject);
        priceText.text = purchase.PriceString();
      }
      else
      {
        priceText.text = purchase.Cost.Commas();
        inputIcon.sprite = Resources.Load<Sprite>("Images/Items/" + purchase.InputItemReference);
      }

      SetSavingsAmount(purchase);

      // Shown only when ads are on for the user and this purchase disables them;
      // RemoveAdRemovalPerk hides it later.
      noAdsPerkContainer.SetActive(adsOnForUser && purchase.DisablesAds);

      buyButton.SetAction(purchaseAction, purchase);
      Refresh();
    }

    public void Refresh()
    {
      quantity.text = Gilbert.Join(", ", purchase.PurchaseOutputs.Map(output => output.Quantity.Cash()));
    }

    public void Bounce(UnityEngine.Events.UnityAction onComplete)
    {
      // Scales to 105% over 0.2 seconds, then back once, and only then calls onComplete.
      LeanTween
        .scale(transform as RectTransform, new Vector3(1.05f, 1.05f, 1f), .2f)
        .setEase(LeanTweenType.easeSpring)
        .setLoopPingPong(1)
        .setOnComplete(delegate() {
          if(onComplete != null)
            onComplete();
        });
    }

    public void RemoveAdRemovalPerk()
    {
      noAdsPerkContainer.SetActive(false);
    }

    #endregion


    #region Internal Methods

    private void OnDestroy()
    {
      if (icon != null && icon.sprite != null)
      {
        Resources.UnloadAsset(icon.sprite.texture);
      }
      if (inputIcon != null && inputIcon.sprite != null)
      {
        Resources.UnloadAsset(inputIcon.sprite.texture);
      }
    }

    private void SetSavingsAmount(Model.Purchase purchase)
    {
      float savings = (float) PurchaseHelper.GetSavings(purchase);
      // A savings value equal to the threshold (default 0.01) is hidden too. A value of 0.25 would
      // be shown as a percent rounded up.
      if (savings <= SettingsStore.GetFloat("store.minimum_savings_to_display", .01f))
      {
        savingsContainer.gameObject.SetActive(false);
      }
      else
      {
        savingsContainer.gameObject.SetActive(true);
        this.savings.text = savings.CeilingPercent();
      }
    }


    #endregion

  }

}
