/*
 * Wraps a Unity Animator that slides the top bar. SlideDown and SlideUp set the "Visible" bool and
 * store a callback, and the private OnSlideDown and OnSlideUp handlers fire the stored callback.
 * Nothing here calls those handlers; Unity can reach them by name as animation events. Each new
 * slide call replaces the callback stored earlier.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
	public class TopBarAnimator : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		private UnityAction onSlideDownComplete;

		private UnityAction onSlideUpComplete;

		private int visibilityId = Animator.StringToHash("Visible");

		private int slideSpeedId = Animator.StringToHash("SlideSpeed");

		public void SlideDown(UnityAction onComplete = null)
		{
			this.animator.SetBool(this.visibilityId, true);
			this.onSlideDownComplete = onComplete;
		}

		public void SlideUp(UnityAction onComplete = null)
		{
			this.animator.SetBool(this.visibilityId, false);
			this.onSlideUpComplete = onComplete;
		}

		public void SetSlideSpeed(float multiplier)
		{
			this.animator.SetFloat(this.slideSpeedId, multiplier);
		}

		public bool GetVisibility()
		{
			return this.animator.GetBool(this.visibilityId);
		}

		private void OnSlideDown()
		{
            onSlideDownComplete.SafeInvoke();
		}

		private void OnSlideUp()
		{
            onSlideUpComplete.SafeInvoke();
		}
	}
}
