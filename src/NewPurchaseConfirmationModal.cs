/*
 * Asks the player to confirm a purchase, with submit and close buttons bound in OnOpen to the
 * actions given to Initialize and unbound by ImmediatelyOnClose. OnOpen fills the cost, item name,
 * icon and description, and switches between the in-app and soft purchase layouts on
 * data.InAppPurchase. Dismissing the modal logs a purchase cancel for the item reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewPurchaseConfirmationModal : MonoBehaviour, IAnimatableModal
{
	[SerializeField]
	private Text cost;
	[SerializeField]
	private Image currencyIcon;
	[SerializeField]
	private Color levelHighlightColour;

	[SerializeField]
	private GameObject softCurrencyPurchaseIcon;
	[SerializeField]
	private GameObject hardCurrencyPurchaseIcon;
	[SerializeField]
	private GameObject iapInformationContainer;
	[SerializeField]
	private Image iapIcon;
	[SerializeField]
	private View.PurchaseConfirmationModalIconAnimator iapIconAnimator;
	[SerializeField]
	private View.Sparkles iapSparkles;
	[SerializeField]
	private Text iapName;
	[SerializeField]
	private Text iapDescription;
	[SerializeField]
	private Text footerText;

	[SerializeField]
	private ModalContentAnimator animator;
	[SerializeField]
	private JButton submitButton;
	[SerializeField]
	private JButton[] closeButtons;

	private ButtonRegistry buttonRegistry;
	private PurchaseConfirmationModalData data;
	private IModalCloseAction submitAction;
	private IModalCloseAction closeAction;

	public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }
	public bool HideWhenOtherModalShowsOnTop { get { return true; } }
	public ModalContentAnimator Animator { get { return animator; } }

	public void OnOpen ()
	{
		closeButtons.ForEach (button => button.SetAction (closeAction.Invoke));
		submitButton.SetAction (submitAction.Invoke);

		// The currency icon is hidden only when the cost currency reference is real_money.
		currencyIcon.gameObject.SetActive (data.CostCurrencyTypeReference != "real_money");
		cost.text = data.Cost;

		iapName.text = data.ItemName;
		iapIcon.sprite = data.Icon;
		iapIcon.gameObject.SetActive (true);
		iapSparkles.Sparkle ();
		iapInformationContainer.SetActive (true);
		iapDescription.text = data.ItemDescription;
		// The icon pops in over a quarter of the content animator's total time, so a total of 0.8
		// gives 0.2.
		iapIconAnimator.PopIn (animator.TotalTime() * 0.25f);

		// In-app purchases show the hard currency icon and the footer, and other purchases show
		// the soft currency icon, so only one of the two icons is active.
		hardCurrencyPurchaseIcon.SetActive (data.InAppPurchase);

		footerText.gameObject.SetActive (data.InAppPurchase);
		// The footer text is set even when the footer is hidden; it mentions ad removal only for
		// users the ad manager selects.
		footerText.text = AdManager.ShouldShowRemoveAdsWithPurchaseLangForUser(Valrovan.Instance.User) ?
			TranslationStore.GetTranslation ("store.purchase_to_remove_ads") : TranslationStore.GetTranslation ("store.secure_payments");

		softCurrencyPurchaseIcon.SetActive (!data.InAppPurchase);
	}

	public void OnClose ()
	{
	}

	public void OnDismiss ()
	{
		JeopardyLogger.StoreProductPurchaseCancelButtonClick (data.Reference);
	}

	public void ImmediatelyOnClose()
	{
		buttonRegistry.RemoveActions ();
	}

	public void Initialize (PurchaseConfirmationModalData data, IModalCloseAction submitAction, IModalCloseAction closeAction)
	{
		this.data = data;
		this.closeAction = closeAction;
		this.submitAction = submitAction;
		buttonRegistry = new ButtonRegistry (submitButton, closeButtons);
	}
}
