/*
 * Shows a warning that something cannot be afforded in soft or hard currency, with one store
 * button and several close buttons. Initialize stores the data and both actions and must run
 * before OnOpen. OnOpen reads them to pick the icon, set the translated text and bind the buttons.
 * ImmediatelyOnClose unbinds every button through the registry that Initialize builds.
 */
using UnityEngine;
using UnityEngine.UI;


public class NewCurrencyWarnModal : MonoBehaviour, IAnimatableModal
{
	[SerializeField]
	private Image valrovan;
	[SerializeField]
	private Image softCurrencyIcon;
	[SerializeField]
	private Image hardCurrencyIcon;
	[SerializeField]
	private Text thingThatCantBeAfforded;

	[SerializeField]
	private ModalContentAnimator animator;
	[SerializeField]
	private JButton storeButton;
	[SerializeField]
	private JButton[] closeButtons;

	private CurrencyWarnModalData data;
	private IModalCloseAction storeAction;
	private IModalCloseAction closeAction;
	private ButtonRegistry buttonRegistry;

	public bool HideWhenOtherModalShowsOnTop { get { return true; } }
	public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }
	public ModalContentAnimator Animator { get { return animator; } }

	public void OnOpen ()
	{
		// Only one icon shows for each of the two enum values checked here; any other currency
		// value hides both.
		softCurrencyIcon.gameObject.SetActive (data.Currency == CurrencyWarnModalCurrency.Soft);
		hardCurrencyIcon.gameObject.SetActive (data.Currency == CurrencyWarnModalCurrency.Hard);
		thingThatCantBeAfforded.text = data.Description.Translate ();

		storeButton.SetAction (storeAction.Invoke);
		closeButtons.ForEach (button => button.SetAction (closeAction.Invoke));
	}

	public void OnClose ()
	{
	}

	public void OnDismiss ()
	{
	}

	public void ImmediatelyOnClose()
	{
		buttonRegistry.RemoveActions ();
	}

	public void Initialize (CurrencyWarnModalData data, IModalCloseAction storeAction, IModalCloseAction closeAction)
	{
		this.data = data;
		this.storeAction = storeAction;
		this.closeAction = closeAction;
		buttonRegistry = new ButtonRegistry (storeButton, closeButtons);
	}
}
