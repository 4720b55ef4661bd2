/*
 * Lays out an event's reward track and maps a point total onto a horizontal slider. Initialize
 * shows live, scrollable progress. InitializeForFinalResults fixes the track and records start and
 * end fractions for the points before and after winning. In both paths the rewards are initialized
 * first, then SetSizes measures the track and stores the slider width that GetSliderValue needs
 * for its first segment.
 */
namespace View {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Model;
	
	public class EventProgression : MonoBehaviour {
		[SerializeField] private Text eventPoints;
		[SerializeField] private Image eventIcon;
		[SerializeField] private EventRewards eventRewards;
		[SerializeField] private Slider progressionSlider;
		[SerializeField] private RectMask2D mask;
		[SerializeField] private float progressionSliderDeadzone;
		[SerializeField] private ScrollRect scroller;
		[SerializeField] private RectTransform scrollableContentContainer;
		private float progressionSliderWidth;


		/// <summary>
		/// These are fractions from 0 to 1, meant to be mapped onto the slider's min and max range.
		/// </summary>
		public float SliderInitial { get; private set; }
		public float SliderFinal { get; private set; }
		public List<EventReward> EventRewardViews { get { return eventRewards.RewardViews; } }


		public void Initialize(PlayerEventParticipation participation, List<Model.EventReward> rewards)
		{
			eventPoints.text = TextFormatter.Commas (participation.PointsEarned);
			eventIcon.sprite = EventStore.Get (participation.EventReference).Icon ();

			scroller.enabled = true;

			eventRewards.Initialize (participation, rewards);
			SetSizes (scrollable: true);
			progressionSlider.value = Mathf.Lerp (progressionSlider.minValue, progressionSlider.maxValue, GetSliderValue(participation.PointsEarned, rewards));
		}


		public void InitializeForFinalResults(int previousTotalEventPoints, int eventPointsWon, int previousLastTierClaimed, List<Model.EventReward> rewards)
		{
			// For final results, scrolling and clipping are turned off so the whole track is
			// visible.
			scroller.enabled = false;
			mask.enabled = false;
			eventPoints.text = TextFormatter.Commas (previousTotalEventPoints);
			eventIcon.sprite = Valrovan.Instance.CurrentStage.ThemedStageIcon ();
			eventRewards.InitializeForFinalResults (rewards, previousTotalEventPoints, previousLastTierClaimed);
			SetSizes (scrollable: false);

			SliderInitial = GetSliderValue (previousTotalEventPoints, rewards);
			SliderFinal = GetSliderValue (previousTotalEventPoints + eventPointsWon, rewards);
			progressionSlider.value = Mathf.Lerp (progressionSlider.minValue, progressionSlider.maxValue, SliderInitial);
		}


		/// <summary>
		/// Each reward view owns an equal slider segment of 1/N. The method takes the first reward
		/// whose threshold is at or above the points, interpolates between the previous threshold
		/// and that one, and offsets by the index of the view with the matching threshold. For
		/// example, with 4 views at thresholds 100, 200, 300 and 400, 250 points gives 0.25*2 +
		/// 0.5*0.25 = 0.625. Totals above the last threshold return 1.
		/// </summary>
		public float GetSliderValue(int points, List<Model.EventReward> rewards)
		{
			int start = 0;
			int end = 0;
			int fromRewardIdx = 0;
			float sliderSegmentMinWidth = 1.0f / EventRewardViews.Count;

			for (int i = 0; i < rewards.Count; i++) {
				if (points <= rewards [i].PointThreshold) {
					end = rewards [i].PointThreshold;
					start = i == 0 ? 0 : rewards [i - 1].PointThreshold;
					break;
				}
			}
			// A matched threshold of 0 cannot be told apart from no match, and it also returns 1.
			if (end == 0) {
				return 1;
			}

			for (int i = 0; i < EventRewardViews.Count; i++) {
				if (EventRewardViews [i].RewardModel.PointThreshold == end) {
					fromRewardIdx = i;
					break;
				}
			}

			float progressInRange = (points - start) * (1.0f / (end - start)) * sliderSegmentMinWidth;
			// The first segment starts at the deadzone fraction rather than at zero. For example,
			// a deadzone of 20 on a 400-wide slider gives 0.05, so halfway through with 4 views
			// yields lerp(0.05, 0.25, 0.5) = 0.15.
			if (fromRewardIdx == 0) {
				float deadzoneRatioOfWhole = Mathf.InverseLerp (0, progressionSliderWidth, progressionSliderDeadzone);
				float progressionOfInterval = progressInRange / sliderSegmentMinWidth;
				return Mathf.Lerp (deadzoneRatioOfWhole, sliderSegmentMinWidth, progressionOfInterval);
			}
			return sliderSegmentMinWidth * fromRewardIdx + progressInRange; 
		}


		private void SetSizes(bool scrollable = false)
		{
			// Forces a layout pass so that sizeDelta reflects the freshly initialized rewards
			// before they are measured.
			Canvas.ForceUpdateCanvases ();
			float rewardsContainerWidth = eventRewards.transform.AsRectTransform().sizeDelta.x;
			float rewardElementWidth = rewardsContainerWidth / EventRewardViews.Count;
			// A scrollable track gets half an element of extra width. For example, an 800-wide
			// container with 4 views becomes 900.
			scrollableContentContainer.sizeDelta = new Vector2 (scrollable ? rewardsContainerWidth + (rewardElementWidth * 0.5f) : rewardsContainerWidth, scrollableContentContainer.sizeDelta.y);

			RectTransform sliderTransform = progressionSlider.transform.AsRectTransform ();
			// The slider width is the container width plus the fill area's left offset. It is
			// stored for the deadzone math, so this method must run before GetSliderValue.
			progressionSliderWidth = rewardsContainerWidth + ((RectTransform)((RectTransform)progressionSlider.fillRect.parent).transform).offsetMin.x;
			sliderTransform.sizeDelta = new Vector2 (progressionSliderWidth, sliderTransform.sizeDelta.y);
		}
	}
}
