/*
 * Shows the win-streak modal: a header with the streak count, a countdown to expiry, and one row
 * per reward tier, with the highest tier reached highlighted. When Animate is set, Show locks
 * dismissal and runs a queue of steps. These count the streak up by one, move the highlight,
 * optionally claim the new tier's reward, and then close the modal. The animation steps and the
 * timer callback read newTier and currentHighlightInstantiator, so the rows must be built before
 * they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;
using Object = UnityEngine.Object;

public class WinStreakModal : Modal<WinStreakModalData>
{
    [SerializeField] private PrefabInstantiator headerInstantiator;
    [SerializeField] private PrefabInstantiator timerInstantiator;
    [SerializeField] private PrefabInstantiator tierZeroHighlightInstantiator;
    [SerializeField] private MultiPrefabInstantiator tierInstantiator;
    [SerializeField] private GameObject sparkles;
    [SerializeField] private List<Sprite> tierRewardIcons;

    private const float TWEEN_TIER_CHANGE_TIME = 1f;
    private const float TWEEN_REWARD_TIME = 2f;
    private const float WAIT_BEFORE_CLOSING = 1f;

    private WinStreakModalData modalData;
    private WinStreakHeader header;
    private ClockWithInfoText timer;
    private PrefabInstantiator currentHighlightInstantiator;
    private List<WinStreakTier> winStreakTiers = new List<WinStreakTier>();
    private WinStreakTier newTier;

    private GameObject tweenableRewardIcon;


    public WinStreakModal()
    {
    }

    /// <summary>
    /// The content animator must be a MinimizableModalContentAnimator, or the cast throws.
    /// </summary>
    public void Initialize(RectTransform transformToMinimizeTo = null)
    {
        ((MinimizableModalContentAnimator) ContentAnimator).Initialize(transformToMinimizeTo);
    }

    public override void Show(WinStreakModalData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        modalData = obj;
        // When animating, the display starts one win short and counts up, so with Wins 5 the rows
        // and header first show 4.
        int count = obj.Animate ? obj.Wins - 1 : obj.Wins;
        header = headerInstantiator.Instantiate<WinStreakHeader>();
        timer = timerInstantiator.Instantiate<ClockWithInfoText>();
        InstantiateWinStreakTiers(modalData.TierRewards, count);
        header.Initialize(count);
        // The timer reads the remaining time from GetTimeRemaining and also gets a check that
        // becomes true once the modal object is inactive.
        timer.Initialize(
            () => GetTimeRemaining(),
            () => gameObject.activeSelf == false
        );
        timer.SetInfoText(TranslationStore.GetTranslation("lobby.winstreak_modal.timer_description"));
        timer.StartTicking();
        CloseButton.SetAction(actions[ModalAction.Close]);
        sparkles.SetActive(obj.Animate);
        // During the animated sequence there is no close button and no dismissal until the last
        // queued step.
        CloseButton.gameObject.SetActive(!obj.Animate);
        Dismissability = obj.Animate ? DismissabilityType.NotDismissable : DismissabilityType.Dismissable;
        gameObject.SetActive(true);
        if (obj.Animate)
        {
            InitializeTopBarForAnimation(obj.TopBar);
            DoAnimations(obj.TopBar);
            OverlayExitButton.RemoveActions();
        }
        ContentAnimator.Show();
    }

    private void InitializeTopBarForAnimation(TopBar topBar)
    {
        ShowObjects(new List<GameObject> {topBar.gameObject});
        topBar.QueueHide();
        topBar.Animate();
    }

    private void DoAnimations(TopBar topBar)
    {
        // Steps run one after another because each receives queue.Consume as its completion
        // callback, and the closing step ends the chain.
        var queue = new Queue<UnityAction>();
        // Soft currency equal to Wins is tweened twice, first with the win bar coin's animator and
        // then with the results coin's.
        queue.Enqueue(() => topBar.TweenCurrencyByAmount(CurrencyHelper.SOFT_CURRENCY, modalData.Wins,
            header.WinBarCoin.GetComponent<CurrencyAnimator>(), null, null, null, () =>
                topBar.TweenCurrencyByAmount(CurrencyHelper.SOFT_CURRENCY, modalData.Wins,
                    header.ResultsCoin.GetComponent<CurrencyAnimator>(), null, null, null, queue.Consume)));
        queue.Enqueue(() => TweenTierChange(queue.Consume));
        if (modalData.GrantReward)
        {
            queue.Enqueue(() => newTier.AnimateClaim(topBar, queue.Consume));
        }
        queue.Enqueue(() =>
        {
            // After a one-second wait, the top bar is shown again, dismissal is re-enabled and the
            // close action runs.
            this.Schedule(WAIT_BEFORE_CLOSING, () =>
            {
                topBar.QueueShow();
                topBar.Animate();
                Dismissability = DismissabilityType.Dismissable;
                CloseButton.InvokeAction();
            });
        });
        queue.Consume();
    }

    private void TweenTierChange(UnityAction onComplete)
    {
        // Only the header tween reports completion, while the highlight fade and move run
        // alongside it without being awaited.
        header.AnimateAmountChange(modalData.Wins, TWEEN_TIER_CHANGE_TIME, onComplete);
        if (!newTier)
            return;
        // If no tier has been reached yet, a highlight is created from the tier-zero instantiator
        // and faded in before it moves.
        if (!currentHighlightInstantiator)
        {
            currentHighlightInstantiator = tierZeroHighlightInstantiator;
            RewardTierHighlight highlight = currentHighlightInstantiator.Instantiate<RewardTierHighlight>();
            highlight.TweenAlpha(0.0f, 1f, TWEEN_TIER_CHANGE_TIME);
        }
        LeanTween.move(currentHighlightInstantiator.gameObject, newTier.HighlightInstantiator.transform.position,
            TWEEN_TIER_CHANGE_TIME);
    }

    private void InstantiateWinStreakTiers(Dictionary<int, List<Reward>> tierRewards, int initialWinStreak)
    {
        // Clearing first keeps repeated Show calls from stacking rows and highlights.
        ClearTiers();
        int tiersCount = tierRewards.Keys.Count;
        int[] tiersArray = new int[tiersCount];
        tierRewards.Keys.CopyTo(tiersArray, 0);
        // Keys are sorted ascending and walked from the highest, so rows are instantiated top tier
        // first.
        Array.Sort(tiersArray);
        for (int tierIndex = tiersCount - 1; tierIndex >= 0; tierIndex--)
        {
            int currentTier = tiersArray[tierIndex];
            // Only the first reward of each tier is shown.
            Reward reward = tierRewards[currentTier][0];
            // Icons follow ascending tier order, and tiers beyond the icon list reuse the last
            // icon.
            Sprite icon = tierRewardIcons.Count > tierIndex ? tierRewardIcons[tierIndex] : tierRewardIcons.Last();
            // With tiers 3, 5 and 10 and a streak of 6, only tier 5 is current: 10 exceeds 6, tier
            // 5's next tier 10 exceeds 6, and tier 3's next tier 5 does not.
            bool isTierMax = tierIndex == tiersCount - 1 || tiersArray[tierIndex + 1] > initialWinStreak;
            bool isCurrentTier = initialWinStreak >= currentTier && isTierMax;
            // The highest claimed tier counts as claimed only when no reward is being granted now,
            // which leaves it unchecked for AnimateClaim.
            bool isClaimed = currentTier < modalData.HighestClaimedReward ||
                             !modalData.GrantReward && currentTier == modalData.HighestClaimedReward;
            bool lightBackground = tierIndex % 2 == 0;
            var tier = tierInstantiator.InstantiateOneOfMany<WinStreakTier>();
            winStreakTiers.Add(tier);
            tier.Initialize(currentTier, reward.Quantity, icon, lightBackground, isClaimed);
            if (isCurrentTier)
            {
                currentHighlightInstantiator = tier.HighlightInstantiator;
                currentHighlightInstantiator.Instantiate<RewardTierHighlight>();
            }
            // newTier is set only for a row whose key equals Wins exactly.
            if (modalData.Wins == currentTier)
            {
                newTier = tier;
            }
        }
    }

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
        TimeSpan timeRemaining = modalData.WinStreakExpiry - SystemTime.Now;
        if (timeRemaining < TimeSpan.Zero)
        {
            timeRemaining = TimeSpan.Zero;
            timer.gameObject.SetActive(false);
            // Once the streak expires outside the animated flow, the highlight is removed and the
            // header counts down to 0. Nulling the highlight makes this run on the first expired
            // tick only.
            if (!modalData.Animate && currentHighlightInstantiator)
            {
                currentHighlightInstantiator.DestroyObject();
                currentHighlightInstantiator = null;
                header.AnimateAmountChange(0, TWEEN_TIER_CHANGE_TIME, null);
            }
        }
        return timeRemaining;
    }
}
