/*
 * A single achievement row. It shows the description, a progress fraction and slider, the
 * hard-currency reward amount and an optional title, and it runs the claim flow. Initialize wires
 * the animator and claim button, then sets the slider without animation. UpdateClaimableState
 * turns on the check mark and the button only for a claimable achievement. ClaimReward disables
 * the button and plays the currency animation. The achievement is claimed and logged in the
 * animation's first callback, and afterClaimAction is handed this entry in the second.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace View {
  public class AchievementsModalEntry : MonoBehaviour {

    [SerializeField] private GenericRewardProgressAnimator animator;
    [SerializeField] private Text description;
    [SerializeField] private Text progressCount;
    [SerializeField] private Slider progressSlider;
    [SerializeField] private Text rewardAmount;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private GameObject claimedCheckMark;
    [SerializeField] private ParticleSystem progressSliderParticles;
    [SerializeField] private JButton claimButton;
    [SerializeField] private GameObject currencyRewardContainer;
    [SerializeField] private PrefabInstantiator titleInstantiator;
    private const float DISABLED_BUTTON_CONTENT_ALPHA = 0.5f;

    private PlayerAchievement playerAchievement;
    private UnityAction<bool> setClosableAction;
    private UnityAction<AchievementsModalEntry> afterClaimAction;

    private int rewardQuantityToGrant;

    private TitleHolder titleHolder;
    public void Initialize(PlayerAchievement playerAchievement,
                           TopBar topBar,
                           UnityAction<AchievementsModalEntry> afterClaimAction = null) {

      this.playerAchievement = playerAchievement;
      this.afterClaimAction = afterClaimAction;

      animator.Initialize(progressSlider, progressCount, progressSliderParticles, topBar);

      // Shows progress over required; UpdateClaimableState replaces this text with the claim label
      // once the achievement is claimable.
      progressCount.text = TextFormatter.Fraction(this.playerAchievement.Progress,
                                                  this.playerAchievement.Achievement.ProgressRequired);

      description.text = this.playerAchievement.Achievement.Description;
      claimButton.SetAction(ClaimReward);

      InitializeRewardArea();
      
      // Particles stay off on a static display; the animated path also turns them off when it
      // finishes.
      progressSliderParticles.DisableEmission();
      UpdateAchievementDisplay();
    }

    public void ClaimReward() {
      // A title reward sets the "unseen_titles" flag in UserDataStore before any animation starts.
      if (playerAchievement.Achievement.GetSpecificRewardByItemType("title") != null) {
        UserDataStore.Set("unseen_titles", true);
      }

      animator.Reset();
      animator.Pop();
      // The button goes non-interactable at once, so a second tap cannot start another claim while
      // the animation runs.
      claimButton.Interactable = false;

      animator.AnimateHardCurrencyRewardClaim(rewardQuantityToGrant, 
                                              () => {
                                                playerAchievement.Claim();
                                                JeopardyLogger.AchievementRewards(playerAchievement.Achievement);
                                              },
                                              () => afterClaimAction(this));
    }
    
    private void InitializeRewardArea() {
      // A quantity of 0 hides the currency area, but the number is still written to rewardAmount.
      rewardQuantityToGrant = playerAchievement.Achievement.GetSpecificRewardByReference("hard_currency").Quantity;
      rewardAmount.text = rewardQuantityToGrant.ToString();
      currencyRewardContainer.SetActive(rewardQuantityToGrant > 0);

      Reward title = playerAchievement.Achievement.GetSpecificRewardByItemType("title");
      // A holder is instantiated for each title reward; without one, a holder left from an earlier
      // Initialize of this row is hidden instead.
      if (title != null) {
        titleHolder = titleInstantiator.Instantiate<TitleHolder>();
        titleHolder.Initialize(title.RewardReference);
      } else if (titleHolder != null) {
        titleHolder.gameObject.SetActive(false);
      }
    }
    
    private void UpdateAchievementDisplay(bool animate = false) {
      // The slider's maximum is the required count, so its value is in raw progress units; 3 of 10
      // fills it 30%.
      progressSlider.maxValue = playerAchievement.Achievement.ProgressRequired;

      if (animate) {
        UpdateProgressAnimated();
      } else {
        UpdateProgressNoAnimate();
      }
    }

    private void UpdateProgressNoAnimate() {
      progressSlider.value = playerAchievement.Progress;
      UpdateClaimableState();
    }

    private void UpdateProgressAnimated() {
      // Passes ProgressRequired, 0 and the current Progress to the animator; when it finishes,
      // particles stop and the claimable state is refreshed. Initialize only reaches this path
      // with animate true, and it always passes false.
      animator.AnimateProgressSlider(playerAchievement.Achievement.ProgressRequired,
                                    0,
                                    playerAchievement.Progress,
                                    () => {
                                      progressSliderParticles.DisableEmission();
                                      UpdateClaimableState();
                                    });
    }
    
    private void UpdateClaimableState() {
      var claimable = playerAchievement.Claimable;
      // The colouring and the claim label are only applied, never reverted, when the achievement
      // is not claimable.
      if (claimable) {
        animator.Colorize();
        progressCount.text = TranslationStore.GetTranslation("goal.reward.claim");
      }

      claimedCheckMark.SetActive(claimable);
      SetClaimButtonInteractable(claimable);
    }

    private void SetClaimButtonInteractable(bool interactable) {
      claimButton.Interactable = interactable;
    }
  }
}
