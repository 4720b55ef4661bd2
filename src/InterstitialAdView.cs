/*
 * Runs a staged interstitial ad sequence: an intro animation, a configurable wait, a fade, and
 * then the ad itself, with logging around it. Once the ad opens, a three-second timer brings up a
 * fallback screen whose continue button finishes the flow. Hide cancels that timer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InterstitialAdView : MonoBehaviour {

	[SerializeField] private InterstitialAdViewAnimator animator;
	[SerializeField] private float timeBeforeShowingAd;
	[SerializeField] private Text messageText;
	[SerializeField] private JButton continueButton;

	/// <summary>
	/// Handle of the pending fallback timer, kept so Hide can stop it if the view is hidden first.
	/// </summary>
	private Coroutine failsafeScreenCoroutine;
	private string location;

	public void Show() {
		gameObject.SetActive(true);
	}

	public void PlayAd(string location, UnityAction beforeAdOpen, UnityAction afterAdOpen, UnityAction onAdFinish) {
		this.location = location;
		animator.AnimateIntro(() =>
			this.Schedule(timeBeforeShowingAd, () =>
				animator.FadeToAd(() => {
					beforeAdOpen();
					AdManager.ShowInterstitialAd(() => {
						afterAdOpen();
						// Unless Hide stops this coroutine first, the fallback screen appears
						// three seconds after the ad opens.
						failsafeScreenCoroutine = this.Schedule(3, () => ShowAdFailsafeScreen(onAdFinish));
						JeopardyLogger.EndGameAdOpeningCallback(this.location);
					}, onAdFinish);
				}
			))
		);
	}

	public void Hide() {
		gameObject.SetActive(false);
		if (failsafeScreenCoroutine != null) {
			StopCoroutine(failsafeScreenCoroutine);
		}
	}

	private void ShowAdFailsafeScreen(UnityAction onAdFinish) {
		JeopardyLogger.EndGameAdFailsafeScreenShow(location);
		animator.FadeIn();
		continueButton.SetAction(() => {
			onAdFinish.SafeInvoke();
			JeopardyLogger.EndGameAdContinueButtonClick(location);
		});
		messageText.text = TranslationStore.GetTranslation("valrovan.welcome_back.0");
	}
}
