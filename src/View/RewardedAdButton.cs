/*
 * Shows the button only while ads should be shown and a rewarded ad is ready. One Initialize
 * overload passes this button to the click callback and stores a context; the other takes a plain
 * callback.
 */
namespace View {
	using Events;
	using UnityEngine;
	using UnityEngine.Events;
	using Utilities;

	public class RewardedAdButton : MonoBehaviour {
		[SerializeField] JButton button;

		public string Context { get; set; }

		public void Initialize(UnityAction<RewardedAdButton> onClick, string context) {
			button.SetAction(() => onClick(this));
			UpdateDisplayStatus();
			Context = context;
		}

		public void Initialize(UnityAction onClick) {
			button.SetAction(onClick);
			UpdateDisplayStatus();
		}

		public bool IsVisible() {
			return gameObject.activeSelf;
		}

		public void UpdateDisplayStatus() {
			gameObject.SetActive(AdManager.ShouldShowRewardedAds() && AdManager.RewardedAdReady);
		}

		public void SetInteractable(bool interactable) {
			button.Interactable = interactable;
		}

		public void CheckAndUpdateState() {
			// Unity's overloaded equality makes a destroyed component compare equal to null, so a
			// destroyed button skips the update.
			if (this != null) {
				UpdateDisplayStatus();
				SetInteractable(true);
			}
		}
	}
}
