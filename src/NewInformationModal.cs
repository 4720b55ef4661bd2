/*
 * Initialize stores the data, the close action and an optional dismiss callback. OnOpen fills the
 * texts and sprite and binds every close button, and ImmediatelyOnClose unbinds them. While data
 * is set, Update calls its CallOnUpdate action every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Modal whose header, description and button text are translated on open
/// </summary>
public class NewInformationModal : MonoBehaviour, IAnimatableModal
{
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text description;
	[SerializeField]
	private Text buttonText;
	[SerializeField]
	private Image valrovan;
	[SerializeField]
	private JButton[] closeButtons;
	[SerializeField]
	private ModalContentAnimator animator;

	private ModalData data;
	private UnityAction onDismiss;
	private IModalCloseAction closeAction;
	private ButtonRegistry buttonRegistry;

	public bool HideWhenOtherModalShowsOnTop { get { return true; } }
	public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }
	public ModalContentAnimator Animator { get { return animator; } }

	public void OnOpen()
	{
		title.text = data.Title.Translate ();
		description.text = data.Description.Translate ();
		buttonText.text = data.ActionButtonText.Translate ();

		foreach (var button in closeButtons)
		{
			button.SetAction (closeAction.Invoke);
		}
			
		// An emotion of None still shows a sprite, falling back to OhWell instead of leaving the
		// image empty.
		var emotionIsHidden = data.Emotion == ValrovanEmotion.None;
		valrovan.sprite = emotionIsHidden ? ValrovanEmotion.OhWell.Sprite () : data.Emotion.Sprite ();
	}

	public void OnClose ()
	{
	}

	public void OnDismiss()
	{
		onDismiss.SafeInvoke ();
		// Clearing the callback makes it run at most once, even if the modal is dismissed again
		// without a new Initialize.
		onDismiss = null;
	}

	public void ImmediatelyOnClose()
	{
		buttonRegistry.RemoveActions ();
	}

	public void Initialize (ModalData data, IModalCloseAction closeAction, UnityAction onDismiss = null)
	{
		this.data = data;
		this.onDismiss = onDismiss;
		this.closeAction = closeAction;
		buttonRegistry = new ButtonRegistry (closeButtons);
	}

	private void Update ()
	{
		if (data != null)
		{
			data.CallOnUpdate.SafeInvoke ();
		}
	}
}
