/*
 * Builds display data for a purchase and shows a confirmation dialog for it.
 * PurchaseConfirmationModalData fixes the price string when it is constructed: the store's
 * localized price for in-app purchases, a formatted cost otherwise. The modal stores that data and
 * the action map so the parameterless Show can redisplay them. It then fills in the item details
 * and switches between in-app and currency icons. For currency purchases it also shows the soft
 * and hard currency objects given to Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;
using Utilities;
using View;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Purchase = Model.Purchase;

/// <summary>
/// Immutable snapshot of one purchase for the dialog. Constructing it for an in-app purchase asks
/// IAPManager for a product with the purchase's Reference.
/// </summary>
public struct PurchaseConfirmationModalData {
	public readonly string Cost;
	public readonly string CostCurrencyTypeReference;
	public readonly Sprite Icon;
	public readonly string ItemName;
	public readonly string ItemDescription;
	public readonly bool InAppPurchase;
	public readonly string Reference;

	public PurchaseConfirmationModalData(Purchase purchase) {
		if (purchase.InAppPurchase) {
			Product product = IAPManager.Instance.GetProduct(purchase.Reference);
			var localizedPriceString = product.metadata.localizedPriceString;

			// iOS occasionally does not have a localized price option, so we must
			// fallback on the pre-defined prices that we have and are passing through.
			Cost = localizedPriceString != null ? localizedPriceString : purchase.Cost.Iap();
		} else {
			Cost = purchase.Cost.Commas();
		}

		InAppPurchase = purchase.InAppPurchase;
		// The input item reference serves as the currency type; the value "real_money" hides the
		// currency icon in the modal.
		CostCurrencyTypeReference = purchase.InputItemReference;
		Icon = purchase.Icon();
		ItemName = purchase.Name;
		Reference = purchase.Reference;
		ItemDescription = purchase.Description;
	}
}

public class PurchaseConfirmationModal : Modal<PurchaseConfirmationModalData> {

	[SerializeField] Text cost;
	[SerializeField] Image currencyIcon;
	[SerializeField] Color levelHighlightColour;
	[SerializeField] GameObject softCurrencyPurchaseIcon;
	[SerializeField] GameObject hardCurrencyPurchaseIcon;
	[SerializeField] GameObject iapInformationContainer;
	[SerializeField] Image iapIcon;
	[SerializeField] PurchaseConfirmationModalIconAnimator iapIconAnimator;
	[SerializeField] Sparkles iapSparkles;
	[SerializeField] Text iapName;
	[SerializeField] Text iapDescription;
	[SerializeField] Text footerText;
	// Catch-all incase we don't show load data before showing the modal.
	// This shouldn't happen though.
	[SerializeField] PurchaseConfirmationModalData purchaseConfirmationModalData;
	[SerializeField] Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions;

	GameObject softCurrency;
	GameObject hardCurrency;

	/// <summary>
	/// Must run before a currency purchase is shown, because Show passes these two objects to
	/// ShowObjects.
	/// </summary>
	public void Initialize(GameObject soft, GameObject hard) {
		softCurrency = soft;
		hardCurrency = hard;
	}

	public override void Show(PurchaseConfirmationModalData obj, Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions) {
		gameObject.SetActive(true);
		purchaseConfirmationModalData = obj;
		this.actions = actions;
		CloseButton.SetAction(actions[ModalAction.Close]);
		// The button hides itself before submitting, so a second tap cannot submit twice;
		// ResetContents shows it again on the next Show.
		ActionButton.SetAction(() => {
			ActionButton.gameObject.SetActive(false);
			actions[ModalAction.Submit]();
		});
		ResetContents();
		currencyIcon.gameObject.SetActive(obj.CostCurrencyTypeReference != "real_money");
		cost.text = obj.Cost;
		iapName.text = obj.ItemName;
		iapIcon.sprite = obj.Icon;
		iapIcon.gameObject.SetActive(true);
		iapSparkles.Sparkle();
		iapInformationContainer.SetActive(true);
		iapDescription.text = obj.ItemDescription;
		// The icon pops in a quarter of the way through the content animation's total time.
		iapIconAnimator.PopIn(ContentAnimator.TotalTime() * 0.25f);
		hardCurrencyPurchaseIcon.SetActive(obj.InAppPurchase);
		footerText.gameObject.SetActive(obj.InAppPurchase);
		// The footer is only visible for in-app purchases, but its text is set either way, chosen
		// by whether the user should see the remove-ads wording.
		footerText.text = AdManager.ShouldShowRemoveAdsWithPurchaseLangForUser(Valrovan.Instance.User) ? TranslationStore.GetTranslation("store.purchase_to_remove_ads") : TranslationStore.GetTranslation("store.secure_payments");
		softCurrencyPurchaseIcon.SetActive(!obj.InAppPurchase);

		// Only currency purchases bring up the soft and hard currency objects set by Initialize.
		if (!obj.InAppPurchase) {
			ShowObjects(new List<ModalShowableObject>() {
				new ModalShowableObject(hardCurrency, false),
				new ModalShowableObject(softCurrency, false)
			});
		}
	}

	/// <summary>
	/// Redisplays the data and actions saved by the last call to the other Show.
	/// </summary>
	public override void Show() {
		Show(purchaseConfirmationModalData, actions);
	}

	void ResetContents() {
		ActionButton.gameObject.SetActive(true);
		iapInformationContainer.SetActive(false);
	}
}
