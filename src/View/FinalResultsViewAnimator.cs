/*
 * Runs the end-of-game results sequence as a queue of twenty steps: players, the intro message,
 * rewards, event progression, currencies, win streak, leaderboard ranks, stage mastery, the finale
 * and buttons. Initialize resets the buttons, sets up the child animators and fills the queue, but
 * it starts nothing. Each Continue advances one step. A step that doesn't apply calls Continue at
 * once. Otherwise it passes this animator or Continue to a child animator or modal, which resumes
 * the queue later. Most skip decisions read FinalResultsAnimatorData.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Events;

namespace View
{
  public class FinalResultsViewAnimator : MonoBehaviour, IResultsAnimatorParent
  {
    private const float BUTTON_POP_IN_SCALE = 1.2f;
    private const float BUTTON_POP_IN_DURATION = 0.5f;

    [SerializeField] private float delayBetweenPlayersAndValrovan;
    [SerializeField] private float delayBetweenPlayersAndRewards;

    [SerializeField] private FinalResultsRewardsAnimator rewardsAnimator;
    [SerializeField] private GamePlayerAnimator rewardsPlayerAnimator;
    [SerializeField] private ResultsPlayersAnimator playersAnimator;
    [SerializeField] private ValrovanMessageAnimator valrovanAnimator;

    [SerializeField] private GameObject homeButton;
    [SerializeField] private GameObject replayButton;
    [SerializeField] private GameObject challengePrompt;

    [SerializeField] private CanvasGroup header;

    public RectTransform RewardsJDIconRectTransform
    {
      get { return rewardsAnimator.CurrencyIconRectTransform; }
    }
    /// <summary>
    /// Both events are created in Initialize, so listeners can only subscribe after Initialize has
    /// run.
    /// </summary>
    public UnityEvent FinalResultsCurrencyAnimationsFinished { get; private set; }
    public UnityEvent FinalResultsAboutToShowValrovan { get; private set; }

    private UnityAction updateValrovanMessage;

    private FinalResultsAnimatorData data;
    /// <summary>
    /// Makes sure the intro message is hidden at most once.
    /// </summary>
    private bool valrovanAnimationHasFinishedOnce;
    private Queue<UnityAction> q;

    public void Initialize(FinalResultsAnimatorData data)
    {
      FinalResultsCurrencyAnimationsFinished = new UnityEvent();
      FinalResultsAboutToShowValrovan = new UnityEvent();
      homeButton.SetActive(false);
      replayButton.SetActive(false);
      challengePrompt.SetActive(false);
      q = new Queue<UnityAction>();
      this.data = data;
      playersAnimator.InitializeForResults(this.data.PlayerViews, true);
      rewardsAnimator.Initialize(this.data.FinalResultsData, this.data.TopBar);
      QueueAnimations();
    }

    public void Continue()
    {
      q.Consume();
    }

    public void HideChallengePrompt()
    {
      challengePrompt.SetActive(false);
    }

    private void QueueAnimations()
    {
      q.Enqueue(AnimatePlayersEntering);
      q.Enqueue(ShowValrovanIntro);
      q.Enqueue(HideValrovanIntro);
      q.Enqueue(AnimatePlayersLeaving);
      q.Enqueue(HideHeader);
      q.Enqueue(ShowRewardsAnimator);
      q.Enqueue(AnimateCollectibleRewards);
      q.Enqueue(ShowEventProgression);
      q.Enqueue(MoveEventPointsToProgression);
      q.Enqueue(AnimateEventRewards);
      q.Enqueue(SetEventRewardsLastSeen);
      q.Enqueue(SendCurrenciesUp);
      q.Enqueue(ShowWinStreakModal);
      q.Enqueue(HideEventProgression);
      q.Enqueue(CheckForLeaderboardRankChanges);
      q.Enqueue(HideRewards);
      q.Enqueue(ShowStageMastery);
      q.Enqueue(ShowValrovanFinale);
      q.Enqueue(PopInButtons);
      // The last step is an action supplied by the caller, so it runs after the buttons have
      // popped in.
      q.Enqueue(data.ShowChallengeResultModalAction);
    }

    private void CheckForLeaderboardRankChanges()
    {
      LeaderboardRankChangeAnimator rankChangeAnimator = new LeaderboardRankChangeAnimator(LeaderboardStore.LastRankChanges, ShowRankChangeAction, data.FinalResultsData.Stage.Name);
      // The top bar drops to the default layer while the rank modals show. The completion callback
      // restores it before the main queue resumes.
      data.TopBar.PutOnDefaultLayer();
      rankChangeAnimator.Animate(Valrovan.Instance.User.Id, () => {
        data.TopBar.PutOnModalsLayer();
        Continue();
      });
    }

    private void AnimatePlayersEntering()
    {
      playersAnimator.BeginResultsAnimation(this);
    }

    /// <summary>
    /// Waits delayBetweenPlayersAndValrovan seconds, then plays the result sound and starts the
    /// intro; the valrovan animator is expected to continue the sequence.
    /// </summary>
    private void ShowValrovanIntro()
    {
      this.Schedule(delayBetweenPlayersAndValrovan, () => {
        string startEvent = data.FinalResultsData.ResultSoundEvent;
        MasterAudio.FireCustomEvent(startEvent, Vector3.zero);
        valrovanAnimator.BeginAnimation(this);
      });
    }

    private void HideHeader()
    {
      LeanTween.alphaCanvas(header, 0, .5f).setEase(LeanTweenType.easeInQuad);
      Continue();
    }

    private void ShowRewardsAnimator()
    {
      if (!data.FinalResultsData.GotRewards)
      {
        Continue();
      }
      else
      {
        rewardsPlayerAnimator.BeginRewardsAnimation();
        rewardsAnimator.BeginAnimation(this);
      }
    }

    private void HideValrovanIntro()
    {
      // Hides the intro only when the finale will slide the message back in, which is the same
      // rewards-or-mastery test ShowValrovanFinale uses.
      if (!valrovanAnimationHasFinishedOnce && (data.FinalResultsData.GotRewards || data.FinalResultsData.UpdatedMasteryTier > 0))
      {
        valrovanAnimationHasFinishedOnce = true;
        valrovanAnimator.Hide();
      }
      Continue();
    }

    private void AnimatePlayersLeaving()
    {
      if (!data.FinalResultsData.GotRewards)
      {
        Continue();
        return;
      }
      this.Schedule(delayBetweenPlayersAndRewards, () => {
        // The players animator receives this animator and is handed the next step.
        playersAnimator.LeaveScreen(this);
      });
    }

    private void HideRewards()
    {
      if (data.FinalResultsData.GotRewards)
      {
        rewardsAnimator.HideRewards();
      }
      Continue();
    }

    private void ShowStageMastery()
    {
      if(data.ShowStageMasteryProgressAction != null)
      {
        data.ShowStageMasteryProgressAction.Invoke(Continue);
      }
      else
      {
        Continue();
      }
    }

    private void ShowValrovanFinale()
    {
      FinalResultsAboutToShowValrovan.Invoke();
      MasterAudio.FireCustomEvent("valrovanFinale", Vector3.zero);
      // When there are rewards or a mastery tier, the message slides in. Otherwise it hides the
      // congratulations and shows the buttons with a message. Neither branch calls Continue here.
      if (data.FinalResultsData.GotRewards || data.FinalResultsData.UpdatedMasteryTier > 0)
      {
        valrovanAnimator.SlideInAnimation();
      }
      else
      {
        valrovanAnimator.HideCongratulationsAndPopInButtonsWithMessage(this);
      }
    }

    private void PopInButtons()
    {
      homeButton.SetActive(true);
      homeButton.PopIn(BUTTON_POP_IN_SCALE, BUTTON_POP_IN_DURATION);

      // The home button always appears. The replay button and the challenge prompt appear only
      // when the data asks for them.
      if (data.ShowReplayButton)
      {
        replayButton.SetActive(true);
        replayButton.PopIn(BUTTON_POP_IN_SCALE, BUTTON_POP_IN_DURATION);
      }

      if (data.FinalResultsData.ChallengePromptType != FinalResultsChallengePromptType.None)
      {
        JeopardyLogger.ChallengeCreateButtonAppear();
        challengePrompt.SetActive(true);
        challengePrompt.PopIn(BUTTON_POP_IN_SCALE, BUTTON_POP_IN_DURATION);
      }
      Continue();
    }

    private void SendCurrenciesUp()
    {
      if (!data.FinalResultsData.GotRewards)
      {
        Continue();
        return;
      }
      // A null reward amount is sent as 0. On this path the method does not call Continue itself;
      // it raises FinalResultsCurrencyAnimationsFinished when the currencies have gone up.
      rewardsAnimator.SendCurrenciesUp(data.FinalResultsData.WinRewardCurrencyType, data.FinalResultsData.WinRewardCurrencyAmount ?? 0, () => {
        FinalResultsCurrencyAnimationsFinished.Invoke();
      });
    }

    private void AnimateCollectibleRewards()
    {
      // Skipped when nothing was won or no collectibles were granted. The tier animator calls
      // Continue after the tier hides.
      if (!data.FinalResultsData.GotRewards || data.FinalResultsData.CollectiblesGranted.Count == 0)
      {
        Continue();
        return;
      }
      data.CollectibleTier.Animator.Initialize(data.CollectibleViews, data.CollectibleTier);
      data.CollectibleTier.Animator.BeginAnimation(this);
    }

    private void ShowWinStreakModal()
    {
      if(data.ShowWinStreakModalAction == null)
      {
        Continue();
        return;
      }
      data.ShowWinStreakModalAction.Invoke(Continue);
    }

    private void MoveEventPointsToProgression()
    {
      // Skipped without a progression or with zero points. Otherwise the point increase animates
      // after the points reach the progression's rect, and this method does not call Continue.
      if (data.EventProgression == null || data.FinalResultsData.EventPointsWon == 0)
      {
        Continue();
        return;
      }
      rewardsAnimator.MoveEventsPointsTo(data.EventProgressionAnimator.ProgressionRectTransform, () => {
        data.EventProgressionAnimator.AnimatePointIncrease(
          data.FinalResultsData.EventPreviousTotalPoints,
          data.FinalResultsData.EventCurrentTotalPoints,
          data.EventProgression.SliderInitial,
          data.EventProgression.SliderFinal
        );
      });
    }

    private void AnimateEventRewards()
    {
      if (data.FinalResultsData.EventRewardsGranted == null || data.FinalResultsData.EventRewardsGranted.Count == 0)
      {
        Continue();
        return;
      }
      // Keeps only the reward views that are claimable for the current total and the previous last
      // claimed tier. Each kept view takes its quantity from EventRewardsGranted, indexed by that
      // view's PointThreshold.
      var hasClaimableReward = data.EventProgression.EventRewardViews.Filter(a => {
        bool isClaimable = a.RewardModel.IsClaimable(data.FinalResultsData.EventCurrentTotalPoints, data.FinalResultsData.EventPreviousLastTierClaimed);
        if(isClaimable) a.RewardQuantity = data.FinalResultsData.EventRewardsGranted[a.RewardModel.PointThreshold].Quantity;
        return isClaimable;
      });
      data.EventProgressionAnimator.AnimateGifts(hasClaimableReward, data.TopBar);
    }

    private void SetEventRewardsLastSeen()
    {
      // Records the current total as seen for the event, so the same points are not animated
      // again. Nothing is recorded when there is no event reference.
      if (!string.IsNullOrEmpty(data.FinalResultsData.EventReference))
      {
        PlayerEventParticipationStore.Get(data.FinalResultsData.EventReference).SetLastPointsSeen(data.FinalResultsData.EventCurrentTotalPoints);
      }

      Continue();
    }

    private void ShowEventProgression()
    {
      // This skip test matches HideEventProgression exactly, so the progression slides off only
      // when it was shown.
      if (data.FinalResultsData.Stage == null || data.FinalResultsData.Stage.IsEventStage == false
        || string.IsNullOrEmpty(data.FinalResultsData.EventReference) || data.FinalResultsData.EventPointsWon == 0)
      {
        Continue();
        return;
      }

      data.EventProgressionAnimator.Show(this);
    }

    private void HideEventProgression()
    {
      if (data.FinalResultsData.Stage == null || data.FinalResultsData.Stage.IsEventStage == false
        || string.IsNullOrEmpty(data.FinalResultsData.EventReference) || data.FinalResultsData.EventPointsWon == 0)
      {
        Continue();
        return;
      }
      // Continue runs once the slide-off completes.
      data.EventProgressionAnimator.SlideOffToTheLeft(Continue);
    }
    
    /// <summary>
    /// Each modal's close advances the rank-change queue; the main queue goes on once, when that
    /// queue ends.
    /// </summary>
    private void ShowRankChangeAction(VisibleRankChange rankChange, Queue<UnityAction> toContinue)
    {
      data.ShowRankChangeModalAction.Invoke(rankChange, () => {
        toContinue.Consume();
      });
    }
  }
}
