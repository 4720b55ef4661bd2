/*
 * Animates removing one reward from a list: the reward fades out, the other entries scale up, then
 * after popTime the reward's LayoutElement minHeight shrinks to 0 so the layout closes the gap,
 * and the entries scale back to one. The reward needs a CanvasGroup and a LayoutElement.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace View
{
	public class RewardEntriesAnimator : MonoBehaviour
	{
		[SerializeField] private float popTime;
		[SerializeField] private float squeezeTime;
		[SerializeField] private float fadeTime;
		[SerializeField] private Vector3 maxMessageScale;

		public void AnimateRewardConsumption(GameObject rewardToConsume, List<RectTransform> entriesToMove, UnityEngine.Events.UnityAction onComplete)
		{
			FadeOut(rewardToConsume.GetComponent<CanvasGroup>(), () => {
				// popUpTime stays 0 when entriesToMove is empty, so the squeeze is scheduled with
				// no wait.
				var popUpTime = 0f;
				foreach(var entry in entriesToMove)
				{
					popUpTime = PopUp(entry);
				}

				this.Schedule(popUpTime, () => {
					Squeeze(rewardToConsume.gameObject, () => {
						foreach(var entry in entriesToMove)
						{
							PopDown(entry);
						}
						// Runs as the pop-down tweens start, not when they finish.
						onComplete.SafeInvoke();
					});
				});
			});
		}

		private void FadeOut(CanvasGroup entry, UnityEngine.Events.UnityAction onComplete)
		{
			LeanTween.alphaCanvas(entry, 0, fadeTime).SetOnComplete(onComplete);
		}

		private void Squeeze(GameObject entry, UnityEngine.Events.UnityAction onComplete)
		{
			var layout = entry.GetComponent<LayoutElement>();
			var currMinHeight = layout.minHeight;

			LeanTween.value(entry, (float val) => {
				layout.minHeight = val; 
			}, currMinHeight, 0, squeezeTime)
				.SetOnComplete(() => {
				layout.minHeight = 0;
				onComplete();
			}).setEase(LeanTweenType.easeInOutQuad);
		}

		private float PopUp(RectTransform entry) 
		{
			LeanTween.scale(entry, maxMessageScale, popTime);
			return popTime;
		}

		private void PopDown(RectTransform entry) 
		{
			LeanTween.scale(entry, Vector3.one, popTime);
		}
	}
}
