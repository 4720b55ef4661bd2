/*
 * Shows a non-dismissable processing notice whose translated description and sprite are set once
 * in Initialize. Its open, close and dismiss hooks do nothing, so user dismissal is refused and
 * only a forced close removes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewProcessingModal : MonoBehaviour, IAnimatableModal
{
	[SerializeField]
	private Image valrovan;
	[SerializeField]
	private Text description;
	[SerializeField]
	private ModalContentAnimator animator;

	public bool HideWhenOtherModalShowsOnTop { get { return false; } }
	public NewDismissability Dismissability { get { return NewDismissability.NotDismissable; } }
	public ModalContentAnimator Animator { get { return animator; } }

	public void OnOpen ()
	{
	}

	public void OnClose ()
	{
	}

	public void OnDismiss ()
	{
	}

	public void ImmediatelyOnClose()
	{
	}

	public void Initialize (string descriptionTranslationKey, ValrovanEmotion valrovan)
	{
		description.text = TranslationStore.GetTranslation (descriptionTranslationKey);
		this.valrovan.sprite = valrovan.Sprite ();
	}
}
