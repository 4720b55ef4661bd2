/*
 * Shows the win streak: a header with the win count, a countdown to streak expiry, and one tier
 * per key in data.TierRewards, with a highlight on the current tier. Initialize must run before
 * OnOpen; it prepares the minimizing animator and the button registry. When data.Animate is set,
 * the display starts one win lower and plays a chained sequence. The header counts up and the
 * highlight moves, a reward may be claimed into the top bar, then after a pause the modal closes
 * itself; it stays not dismissable until then. Otherwise the close buttons are bound and it is
 * dismissable at once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Utilities;

public class NewWinStreakModal : MonoBehaviour, IAnimatableModal
{
  /// <summary>
  /// Used both as the header tween duration and as the pause after it, in seconds.
  /// </summary>
  private const float TWEEN_TIER_CHANGE_TIME = 1.0f;
  private const float TWEEN_REWARD_TIME = 2.0f;
  private const float WAIT_BEFORE_CLOSING = 1f;

  [SerializeField] private PrefabInstantiator headerInstantiator;
  [SerializeField] private PrefabInstantiator timerInstantiator;
  [SerializeField] private PrefabInstantiator tierZeroHighlightInstantiator;
  [SerializeField] private MultiPrefabInstantiator tierInstantiator;
  [SerializeField] private GameObject sparkles;

  [SerializeField] private List<Sprite> tierRewardIcons;

  [SerializeField] private MinimizableModalContentAnimator animator;

  [SerializeField] private GameObject visibleCloseButton;
  [SerializeField] private JButton[] closeButtons;

  private List<WinStreakTier> winStreakTiers = new List<WinStreakTier>();

  private WinStreakModalData data;
  private WinStreakHeader header;
  private View.ClockWithInfoText timer;
  /// <summary>
  /// Instantiator that holds the highlight on the current tier; null when no tier is current or the
  /// streak has expired.
  /// </summary>
  private PrefabInstantiator currentHighlightInstantiator;
  /// <summary>
  /// The tier whose threshold equals data.Wins exactly; stays null when Wins matches no threshold.
  /// </summary>
  private WinStreakTier newTier;
  private GameObject tweenableRewardIcon;

  private NewDismissability dismissability;
  private IModalCloseAction closeAction;

  private ButtonRegistry buttonRegistry;

  public bool HideWhenOtherModalShowsOnTop { get { return false; } }

  public NewDismissability Dismissability { get { return dismissability; } }

  public ModalContentAnimator Animator { get { return animator; } }

  public void OnOpen()
  {
    // With Animate set and Wins at 5, the tiers and header start at 4 and the header later
    // animates to 5.
    var startingWinStreak = data.Animate ? data.Wins - 1 : data.Wins;

    // Header
    header = headerInstantiator.Instantiate<WinStreakHeader>();

    // Timer
    timer = timerInstantiator.Instantiate<View.ClockWithInfoText>();

    // Tiers
    InstantiateWinStreakTiers(data.TierRewards, startingWinStreak);

    header.Initialize(startingWinStreak);

    // Timer
    timer.Initialize(GetTimeRemaining, () => !gameObject.activeSelf);
    timer.SetInfoText(TranslationStore.GetTranslation("lobby.winstreak_modal.timer_description"));
    timer.StartTicking();

    if (data.Animate)
    {
      // The top bar is queued hidden here so the last animation step can queue it to show again.
      InitializeTopBarForAnimation(data.TopBar);
      DoAnimations(data.TopBar);

      visibleCloseButton.SetActive(false);
      sparkles.SetActive(true);
      // Stays not dismissable until the final step of DoAnimations sets it back before closing.
      dismissability = NewDismissability.NotDismissable;
    }
    else
    {
      // Close buttons are bound only in the non-animated path; the animated path closes itself at
      // the end.
      closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));

      visibleCloseButton.SetActive(true);
      sparkles.SetActive(false);
      dismissability = NewDismissability.Dismissable;
    }

    animator.Show();
  }

  public void OnClose()
  {
  }

  public void OnDismiss()
  {
  }

  public void ImmediatelyOnClose()
  {
    buttonRegistry.RemoveActions();
  }

  public void Initialize(WinStreakModalData data, IModalCloseAction closeAction, RectTransform transformToMinimizeTo = null)
  {
    this.data = data;
    this.closeAction = closeAction;

    animator.Initialize(transformToMinimizeTo);
    buttonRegistry = new ButtonRegistry(closeButtons);
  }

  #region Private Methods

  private void InitializeTopBarForAnimation(View.TopBar topBar)
  {
    topBar.QueueHide();
    topBar.Animate();
  }

  private void DoAnimations(View.TopBar topBar)
  {
    // Each step's completion callback dequeues and runs the next one, so the steps run strictly
    // one after another, starting from queue.Consume.
    var queue = new Queue<UnityEngine.Events.UnityAction>();

    queue.Enqueue(() =>
      {
        TweenTierChange(() => queue.Dequeue().Invoke());
      });

    // Waits TWEEN_TIER_CHANGE_TIME after the header tween completes, and turns sparkles off only
    // when a tier threshold was reached.
    queue.Enqueue(() =>
                  this.Schedule(TWEEN_TIER_CHANGE_TIME, () =>
                    {
                      if (newTier != null)
                      {
                        sparkles.SetActive(false);
                      }

                      queue.Dequeue().Invoke();
                    }));

    // The claim step is queued only when a reward is granted, and it uses newTier, so data.Wins is
    // expected to match a threshold in that case.
    if (data.GrantReward)
    {
      queue.Enqueue(() =>
                    {
                      newTier.AnimateClaim(topBar, () => queue.Dequeue().Invoke());
                    });
    }

    queue.Enqueue(() =>
                  {
                    this.Schedule(WAIT_BEFORE_CLOSING, () =>
                      {
                        topBar.QueueShow();
                        topBar.Animate();

                        // Dismissability is set back just before closeAction so the close is not
                        // refused.
                        dismissability = NewDismissability.Dismissable;
                        closeAction.Invoke();
                      });
                  });

    queue.Consume();
  }

  private void TweenTierChange(UnityEngine.Events.UnityAction onComplete)
  {
    // The header's completion continues the queue even when no tier was reached, since the early
    // return below skips only the highlight.
    header.AnimateAmountChange(data.Wins, TWEEN_TIER_CHANGE_TIME, onComplete);

    // No highlight movement when data.Wins matches no tier threshold.
    if (!newTier)
    {
      return;
    }

    // No tier held the highlight at the starting streak, so the tier-zero instantiator becomes the
    // moving highlight and its mask fades in from alpha 0 to 1 over one second.
    if (!currentHighlightInstantiator)
    {
      currentHighlightInstantiator = tierZeroHighlightInstantiator;

      // Since we don't normally start at tier zero, we need to manually
      // instantiate a highlight mask the first time when tier zero
      // is earned...
      var mask = currentHighlightInstantiator.Instantiate<RewardTierHighlight>();
      mask.TweenAlpha(0, 1.0f, 1.0f);
    }

    // Moves the whole highlight instantiator object to the new tier's highlight position over one
    // second.
    LeanTween.move(currentHighlightInstantiator.gameObject, newTier.HighlightInstantiator.transform.position, 1.0f);
  }

  private void InstantiateWinStreakTiers(Dictionary<int, List<Model.Reward>> tierRewards, int initialWinStreak)
  {
    ClearTiers();

    // Sorts the thresholds in ascending order, so keys {10, 3, 5} become [3, 5, 10] and the offset
    // is the rank.
    var numberOfTiers = tierRewards.Keys.Count;
    var allTierCounts = new int[numberOfTiers];
    tierRewards.Keys.CopyTo(allTierCounts, 0);
    Array.Sort(allTierCounts);

    // Tiers are created from the highest threshold down to the lowest.
    for (int offset = numberOfTiers - 1; offset >= 0; offset--)
    {
      var tierCount = allTierCounts[offset];
      // Only the first reward listed for a threshold is shown.
      var reward = tierRewards[tierCount][0];
      // The icon is chosen by rank, and ranks past the end of tierRewardIcons reuse the last icon,
      // so the list must not be empty.
      var rewardIcon = tierRewardIcons.Count > offset ? tierRewardIcons[offset] : tierRewardIcons.Last();

      // With thresholds [3, 5, 10] and a start of 6, only 5 is both reached and followed by a
      // higher unreached threshold, so it is the single current tier. A start below 3 gives no
      // current tier.
      var isFinalTier = offset == numberOfTiers - 1 || allTierCounts[offset + 1] > initialWinStreak;
      var isCurrentTier = initialWinStreak >= tierCount && isFinalTier;
      // With HighestClaimedReward 5 and GrantReward set, tier 3 shows as claimed but tier 5 does
      // not, leaving it for the claim animation.
      var isClaimedTier = tierCount < data.HighestClaimedReward || (!data.GrantReward && tierCount == data.HighestClaimedReward);
      // Alternates the highlight corner between even and odd ranks.
      var showsTopLeftHighlight = offset % 2 == 0;

      var tier = tierInstantiator.InstantiateOneOfMany<WinStreakTier>();
      winStreakTiers.Add(tier);

      tier.Initialize(tierCount, reward.Quantity, rewardIcon, showsTopLeftHighlight, isClaimedTier);

      if (isCurrentTier)
      {
        currentHighlightInstantiator = tier.HighlightInstantiator;
        currentHighlightInstantiator.Instantiate<RewardTierHighlight>();
      }

      // Exact match only, so the tier is set when data.Wins equals a threshold.
      if (data.Wins == tierCount)
      {
        newTier = tier;
      }
    }
  }

  /// <summary>
  /// Destroys the previous highlight and all tier objects so reopening does not stack duplicates.
  /// </summary>
  private void ClearTiers()
  {
    if (currentHighlightInstantiator)
    {
      currentHighlightInstantiator.DestroyObject();
      currentHighlightInstantiator = null;
    }

    winStreakTiers.Clear();
    tierInstantiator.DestroyAllObjects();
  }

  private TimeSpan GetTimeRemaining()
  {
    var endTime = data.WinStreakExpiry;
    var currentTime = SystemTime.Now;
    var timeRemaining = endTime - currentTime;
    // Clamps to zero. In the non-animated view, the first expired tick also removes the highlight
    // and animates the header to 0; later ticks skip this because the instantiator is then null.
    if (timeRemaining < TimeSpan.Zero)
    {
      timeRemaining = TimeSpan.Zero;

      if (!data.Animate && currentHighlightInstantiator)
      {
        currentHighlightInstantiator.DestroyObject();
        currentHighlightInstantiator = null;

        header.AnimateAmountChange(0, TWEEN_TIER_CHANGE_TIME);
      }
    }

    return timeRemaining;
  }

  #endregion
}
