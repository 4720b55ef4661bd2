/*
 * Plays entry and exit through the Animator's Enter and Leave triggers, moves the top bar
 * alongside them, and runs a completion callback from FinishedAnimating.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
	public class NewImpulsePurchaseModalAnimator : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		private TopBar topBar;
		private UnityAction onEntryComplete;
		private UnityAction onExitComplete;
		private bool entering;
		private float topBarSlideUpDuration;

		public void Initialize (TopBar topBar)
		{
			this.topBar = topBar;
		}

		public void AnimateEntry (UnityAction onComplete = null)
		{
			topBar.QueueShow ();
			topBar.Animate ();
			onEntryComplete = onComplete;
			entering = true;
			animator.SetTrigger ("Enter");
		}

		public void AnimateExit (ImpulsePurchaseModal.PurchaseContext context, UnityAction onComplete = null)
		{
			onExitComplete = onComplete;

			// Every context except WinStreakSaver hides the top bar on exit.
			if (ShouldSlideUp (context))
			{
				topBar.QueueHide (null);
				topBar.Animate ();
			}

			entering = false;
			animator.SetTrigger ("Leave");
		}

		public void FinishedAnimating ()
		{
			// The entering flag picks the callback. The entry callback runs directly, while the
			// exit callback is deferred by topBarSlideUpDuration through Schedule.
			if (entering && onEntryComplete != null)
			{
				onEntryComplete.Invoke ();
			}
			else if (!entering && onExitComplete != null)
			{
				this.Schedule (topBarSlideUpDuration, onExitComplete);
			}

			// Both callbacks are cleared after each call, so a second FinishedAnimating for the
			// same animation runs nothing.
			entering = !entering;
			onEntryComplete = onExitComplete = null;
		}

		private bool ShouldSlideUp (ImpulsePurchaseModal.PurchaseContext context)
		{
			return context != ImpulsePurchaseModal.PurchaseContext.WinStreakSaver;
		}
	}
}
