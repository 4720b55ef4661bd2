/*
 * Shows the impulse purchase modal through its animator. OnOpen activates the object and plays the
 * entry. OnClose unbinds the button and plays the exit, then deactivates the object when the exit
 * completes. Initialize must run first to give the animator its top bar.
 */
using UnityEngine;
using UnityEngine.UI;
using View;

public class NewImpulsePurchaseModal : MonoBehaviour, IModal
{
	[SerializeField]
	private NewImpulsePurchaseModalAnimator animator;

	[SerializeField]
	private JButton button;

	public bool HideWhenOtherModalShowsOnTop { get { return false; } }
	public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

	public void OnOpen ()
	{
		gameObject.SetActive (true);
		animator.AnimateEntry ();
	}

	public void OnClose ()
	{
		button.RemoveActions ();
		animator.AnimateExit (ImpulsePurchaseModal.PurchaseContext.CategoryShuffler, () => gameObject.SetActive (false));
	}

	public void OnDismiss ()
	{
	}

	public void Initialize (TopBar topBar, IModalCloseAction closeAction)
	{
		animator.Initialize (topBar);
		button.SetAction (closeAction.Invoke);
	}
}
