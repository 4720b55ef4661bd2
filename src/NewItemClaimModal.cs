/*
 * Shows mailbox currency rewards, with one claim button for each currency. Initialize stores the
 * data and top bar. OnOpen wires the buttons from the messages, refreshes the top bar and reveals
 * the currency bars through an ObjectShower. Claiming opens the message and tweens the currency
 * into the top bar. Input is disabled while the bar expands; on contraction the button is disabled
 * and input is enabled again. ImmediatelyOnClose disables both buttons and resets the shower,
 * which OnOpen creates again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class NewItemClaimModal : MonoBehaviour, IAnimatableModal
{
	[SerializeField]
	private Image valrovanImage;
	[SerializeField]
	private Text bodyText;
	[SerializeField]
	private ClaimButton softCurrencyButton;
	[SerializeField]
	private ClaimButton hardCurrencyButton;
	[SerializeField]
	private ModalContentAnimator animator;

	private ItemClaimModalData data;
	private TopBar topBar;
	private ObjectShower objectShower;

	private NewDismissability dismissability;

	public bool HideWhenOtherModalShowsOnTop { get { return false; } }
	public NewDismissability Dismissability { get { return dismissability; } }
	public ModalContentAnimator Animator { get { return animator; } }

	/// <summary>
	/// Dismissability is reset on each open, so a reopened modal locks again until claims finish, unless every message is already read.
	/// </summary>
	public void OnOpen()
	{
		// The shower must exist before PrepareClaimButtons runs, because that method adds the
		// currency bars to it.
		objectShower = new ObjectShower (this);
		PrepareClaimButtons (data.MailboxMessages);
		topBar.UpdateContents ();
		topBar.HardCurrencyBar.InitializeAnimator ();
		topBar.SoftCurrencyBar.InitializeAnimator ();
		dismissability = data.MailboxMessages.All (msg => msg.Read) ? NewDismissability.Dismissable : NewDismissability.NotDismissable;

		valrovanImage.sprite = data.ModalData.Emotion.Sprite ();
		bodyText.text = TranslationStore.GetTranslation (data.BodyTextKey ?? "store.purchase_successful");
		objectShower.Show ();
	}

	public void OnClose ()
	{
	}

	public void OnDismiss ()
	{
	}

	public void ImmediatelyOnClose ()
	{
		softCurrencyButton.Disable ();
		hardCurrencyButton.Disable ();
		objectShower.Reset ();
		objectShower = null;
	}

	public void Initialize (ItemClaimModalData data, TopBar topBar)
	{
		this.data = data;
		this.topBar = topBar;
	}

	private void PrepareClaimButtons (List<Model.MailboxMessage> messages)
	{
		softCurrencyButton.Hide ();
		hardCurrencyButton.Hide ();

		// Each message overwrites the button for its currency. With two soft currency messages,
		// the soft button shows only the last message's quantity and handler.
		for (int i = 0; i < messages.Count; i++)
		{
			var message = messages [i];

			var reward = message.CastData<Model.MailboxReward> ();

			// Any reference other than soft_currency is handled as hard currency.
			if (reward.Reference == "soft_currency")
			{
				softCurrencyButton.Initialize (reward.Quantity, ClaimRewardHandler (softCurrencyButton, message));
				softCurrencyButton.Show ();
				// A message that is already read gets a disabled button.
				softCurrencyButton.SetEnabled (!message.Read);
				objectShower.Add (topBar.SoftCurrencyBar.gameObject);
			}
			else
			{
				hardCurrencyButton.Initialize (reward.Quantity, ClaimRewardHandler (hardCurrencyButton, message));
				hardCurrencyButton.Show ();
				hardCurrencyButton.SetEnabled (!message.Read);
				objectShower.Add (topBar.HardCurrencyBar.gameObject);
			}
		}
	}

	private UnityAction ClaimRewardHandler (ClaimButton claimButton, Model.MailboxMessage message)
	{
		return () => 
		{
			message.Open ();
			var builder = new CurrencyTextAnimPropertiesBuilder ();
			var props = builder.Build ();

			topBar.QueueShow ();
			topBar.TweenCurrency (message.RewardItemReference, props, claimButton.Animator, null, null, TopBarExpansionAction (),
				TopBarContractionAction (claimButton));
		};
	}

	private UnityAction TopBarExpansionAction ()
	{
		return () => 
		{
			InputManager.Disable (GetType().Name);
			data.TopBarOnExpand.SafeInvoke ();
		};
	}

	private UnityAction TopBarContractionAction (ClaimButton claimButton)
	{
		UnityAction onClaimOneMessage = () =>
		{
			claimButton.Disable ();
			// Expansion disables input with this same type-name key and this line enables it, so
			// the two calls pair up.
			InputManager.Enable (GetType().Name);
		};

		var topBarOnContractAction = onClaimOneMessage;
		// This check runs when the claim handler fires, after message.Open. The modal becomes
		// dismissable right away, not when the bar contracts. Only in that case does the
		// contraction also invoke TopBarOnComplete.
		var allMessagesRead = data.MailboxMessages.All (msg => msg.Read);

		if(allMessagesRead)
		{
			dismissability = NewDismissability.Dismissable;
			topBarOnContractAction = () => 
			{
				onClaimOneMessage ();
				data.TopBarOnComplete.SafeInvoke ();
			};
		}

		return topBarOnContractAction;
	}
}
