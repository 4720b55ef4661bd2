/*
 * One row of the goals modal: the goal's description, a progress slider and count, the reward
 * amount, and a claim button. On setup, progress gained since the player last looked is animated,
 * and otherwise the progress is shown directly. Either way the goal records that its progress was
 * seen. ClaimReward grants the reward and calls the after-claim callback. For hard currency, this
 * waits for the top bar animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;

namespace View
{
	public class GoalsModalEntry : MonoBehaviour
	{
		const float DISABLED_BUTTON_CONTENT_ALPHA = 0.5f;
		const float DELAY_BEFORE_CLOSING_AFTER_CLAIM = 0.25f;

		[SerializeField] GenericRewardProgressAnimator animator;
		[SerializeField] Text description;
		[SerializeField] Text progressCount;
		[SerializeField] Slider progressSlider;
		[SerializeField] Text rewardAmount;
		[SerializeField] Image rewardIcon;
		[SerializeField] GameObject claimedCheckMark;
		[SerializeField] ParticleSystem progressSliderParticles;
		[SerializeField] JButton claimButton;

		UnityAction<GoalsModalEntry> afterClaimAction;
		PlayerGoal goal;

		public void Initialize( PlayerGoal goal, TopBar topBar, UnityAction<GoalsModalEntry> afterClaimAction )
		{
			this.afterClaimAction = afterClaimAction;
			this.goal = goal;
			animator.Initialize( progressSlider, progressCount, progressSliderParticles, topBar );
			claimButton.SetAction( ClaimReward );
			progressSliderParticles.DisableEmission();

			// When progress has grown since it was last seen, the claimable look is held back
			// until the slider animation ends.
			bool thereIsProgressToAnimate = goal.Progress > goal.ProgressLastSeen;

			UpdateClaimedState( thereIsProgressToAnimate );
			UpdateGoalDisplay( thereIsProgressToAnimate );
		}

		public void ClaimReward()
		{
			// Reset and Pop run even when the reward cannot be claimed, so every tap gives
			// feedback.
			animator.Reset();
			animator.Pop();

			if( !PlayerGoalStore.RewardClaimable( goal ) )
				return;

			// The button is disabled before granting, so repeated taps during the animation cannot
			// claim twice.
			claimButton.Interactable = false;

			UnityAction grantReward = delegate()
			{
				goal.Goal.GrantReward();
				goal.RecordRewardClaimed();

				JeopardyLogger.GoalRewardReceive( goal.Goal.RewardReference, goal.Goal.RewardQuantity, goal.Goal.LoggingReference(), goal.Goal.StartDateString() );
			};

			switch( goal.Goal.RewardModel )
			{
				case "Item":
				switch( goal.Goal.RewardReference )
				{
					case "hard_currency":
					// Only an Item reward of hard currency takes the animated path. There the
					// reward is granted while the top bar expands, and the callback runs after it
					// contracts.
					animator.AnimateHardCurrencyRewardClaim( goal.Goal.RewardQuantity,
						grantReward: grantReward,
						onComplete: delegate()
						{
							afterClaimAction( this );
						}
					);
					return;
				}
				break;
			}

			// Every other reward is granted at once, and the entry is handed back right away.
			grantReward();
			afterClaimAction( this );
		}

		void UpdateGoalDisplay( bool animate = false )
		{
			// A daily goal takes a cash amount plus the daily stage name. Any other interval takes
			// only the comma-formatted requirement.
			this.description.text = goal.Goal.Description.Translate(	goal.Goal.Interval == GoalInterval.Daily ?
																		new object[] { TextFormatter.Cash( goal.ProgressRequirement, 2 ), StageStore.Get( PlayerGoalStore.DailyGoals.StageReference ).Name } :
																		new object[] { TextFormatter.Commas( goal.ProgressRequirement ) } );
			progressSlider.maxValue = goal.ProgressRequirement;

			if( animate )
				UpdateProgressAnimated();
			else
				UpdateProgressNoAnimate();
		}

		void UpdateProgressNoAnimate()
		{
			this.progressCount.text = TextFormatter.CashFraction( goal.Progress, goal.ProgressRequirement );
			this.progressSlider.value = goal.Progress;

			goal.RecordProgressSeenByUser();

			UpdateClaimedState();
		}

		void UpdateProgressAnimated()
		{
			// The count and slider start at the last-seen value, so the animation begins where the
			// player last saw it.
			this.progressCount.text = TextFormatter.CashFraction( goal.ProgressLastSeen, goal.ProgressRequirement );
			this.progressSlider.value = goal.ProgressLastSeen;

			animator.AnimateProgressSlider( goal.ProgressRequirement, goal.ProgressLastSeen, goal.Progress,
				delegate()
				{
					progressSliderParticles.DisableEmission();
					goal.RecordProgressSeenByUser();

					// The claimable look is applied only after the animation, and only if the goal
					// can now be claimed.
					if( PlayerGoalStore.RewardClaimable( goal ) )
						UpdateClaimedState();
				} );
		}

		void UpdateClaimedState( bool isBeforeAnimation = false )
		{
			// A claimed goal shows the claimed text and check mark and skips the reward display.
			if( goal.RewardClaimed )
			{
				animator.Colorize();
				this.progressCount.text = TranslationStore.GetTranslation( "goal.reward.claimed" );
				claimedCheckMark.SetActive( true );

				SetClaimButtonInteractable( false );
				return;
			}

			claimedCheckMark.SetActive( false );
			rewardAmount.text = TextFormatter.Cash( goal.Goal.RewardQuantity, 2 );

			// Before the animation, the button is left as it is. The claim text and colour are
			// also deferred until the animation completes.
			SetClaimButtonInteractable( PlayerGoalStore.RewardClaimable( goal ), isBeforeAnimation );

			if( PlayerGoalStore.RewardClaimable( goal ) && !isBeforeAnimation )
			{
				animator.Colorize();
				this.progressCount.text = TranslationStore.GetTranslation( "goal.reward.claim" );
			}
		}

		void SetClaimButtonInteractable( bool interactable, bool isBeforeAnimation = false )
		{
			// This only ever turns the button on. A false value, or a call made before the
			// animation, leaves its current state unchanged.
			if( !interactable || isBeforeAnimation )
				return;

			claimButton.Interactable = interactable;
		}
	}
}
