/*
 * Animates a round header in two phases. PopInRoundHeader stores a callback and fires the PopIn
 * trigger at 1.85 speed, and FinishedAnimating runs that stored callback. PrepareForMove stops the
 * animator and overrides canvas sorting before MoveToClueBoard moves and shrinks the header.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View {
	public class RoundHeaderAnimator : MonoBehaviour {
		static readonly Vector3 OffsetVector = new Vector3(0f, -330f, 0f);
		static readonly Vector3 ReducedScale = new Vector3(0.325f, 0.325f, 1f);
		const float POP_IN_SPEED = 1.85f;

		[SerializeField] Animator animator;
		[SerializeField] float moveToClueBoardTime;
		[SerializeField] Canvas canvas;
		[SerializeField] RectTransform rectTransform;

		UnityAction onComplete;
		
		public void PopInRoundHeader(UnityAction onComplete = null) 
		{
			this.onComplete = onComplete;
			animator.speed = POP_IN_SPEED;
			animator.SetTrigger("PopIn");
		}

		public void MoveToClueBoard(UnityAction onComplete = null)
		{
			// Subtracting OffsetVector raises y by 330. Both tweens share the time and ease, so
			// they end together and only the scale tween reports completion.
			LeanTween.moveLocal(gameObject, rectTransform.localPosition - OffsetVector, moveToClueBoardTime)
				.setEase(LeanTweenType.easeInOutExpo);
			LeanTween.scale(gameObject, ReducedScale, moveToClueBoardTime)
				.setEase(LeanTweenType.easeInOutExpo)
				.setOnComplete(() => { if (onComplete != null) onComplete(); });
		}

		public void PrepareForMove()
		{
			animator.enabled = false;
			canvas.overrideSorting = true;
		}

		public void FinishedAnimating()
		{
			if (onComplete != null)
				onComplete();
		}
	}
}
