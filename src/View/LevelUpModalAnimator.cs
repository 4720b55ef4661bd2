/*
 * Drives the level-up reward animation. After the pop-in finishes, a reward icon flies to the top
 * bar's hard-currency counter, the top bar counts up the stored amount, and then the final pop-in
 * trigger fires. Initialize and SetTopBar must both run before OnPopInTopComplete, because the
 * tween reads both the top bar and the amount. Initialize also hides the icon until the flight
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace View
{
	public class LevelUpModalAnimator : MonoBehaviour
	{
		private TopBar topBar;
		private int rewardAmount;

		[SerializeField] private Animator animator;
		[SerializeField] private Image tweenableRewardIcon;
		[SerializeField] private float rewardTweenTime;

		public void Initialize(int rewardAmount)
		{
			tweenableRewardIcon.gameObject.SetActive(false);
			this.rewardAmount = rewardAmount;
		}

		public void IdleTop()
		{
			animator.SetTrigger("IdleTop");
		}

		public void PopInValrovan()
		{
			animator.SetTrigger("PopInValrovan");
		}

		public void SetTopBar(TopBar topBar)
		{
			this.topBar = topBar;
		}

		void OnPopInTopComplete()
		{
			IdleTop();
			tweenableRewardIcon.gameObject.SetActive(true);
			TweenReward().setOnComplete(() => 
			{
				tweenableRewardIcon.gameObject.SetActive(false);
				// The icon is hidden on arrival. A sound event fires from one of the top bar
				// callbacks, and PopInValrovan is passed as the last callback.
				topBar.TweenCurrencyByAmount("hard_currency", rewardAmount, null, null, () => { MasterAudio.FireCustomEvent("finalResultsAwarded", Vector3.zero); }, null, PopInValrovan);
			});
		}

		LTDescr TweenReward()
		{
			// The end point is the centre of the hard-currency counter expressed in the icon's
			// local space, so moveLocal lands the icon on it.
			Vector3 endPosition = Gilbert.ConvertCenterOfRectToLocalPoint(topBar.HardCurrency.RectTransform, tweenableRewardIcon.rectTransform);
			return LeanTween.moveLocal(tweenableRewardIcon.gameObject, endPosition, rewardTweenTime).setEase(LeanTweenType.easeInOutQuad);
		}
	}
}
