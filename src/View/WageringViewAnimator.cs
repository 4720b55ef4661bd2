/*
 * Runs the entry animations of the wagering screen in one of two sequences, chosen at Initialize.
 * For final jeopardy, Initialize greys the blackout images, hides the players and makes the
 * content transparent, and the animation restores them through nested callbacks. For a daily
 * double, the wager amount and the wager button play, and completion is scheduled after their
 * combined length. Images passed to AddToBlackoutList before Initialize are greyed along with the
 * serialized ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
  public class WageringViewAnimator : MonoBehaviour
  {
    [SerializeField] private List<Image> blackoutList;
    [SerializeField] private SimpleAnimator wagerAmount;
    [SerializeField] private SimpleAnimator wagerButton;
    [SerializeField] private RoundHeaderAnimator roundHeader;
    [SerializeField] private SimpleAnimator contentAnimator;
    [SerializeField] private CanvasGroup contentCanvasGroup;

    private Players players;
    private bool isFinalJeopardy;

    public void Initialize(Players players, bool isFinalJeopardy)
    {
      this.players = players;
      this.isFinalJeopardy = isFinalJeopardy;

      if (this.isFinalJeopardy)
      {
        this.Blackout();
        this.players.Hide();
        this.contentCanvasGroup.alpha = 0.0f;
      }
    }

    public void BeginAnimation(UnityEngine.Events.UnityAction afterAnimations)
    {
      if (isFinalJeopardy)
      {
        this.PerformFinalJeopardyAnimations(afterAnimations);
      }
      else
      {
        this.PerformDailyDoubleAnimations(afterAnimations);
      }
    }

    public void AddToBlackoutList(Image image)
    {
      this.blackoutList.Add(image);
    }

    private void PerformFinalJeopardyAnimations(UnityEngine.Events.UnityAction afterAnimations)
    {
      this.wagerAmount.Play();

      // Each step waits on the previous one. After the header pops in, the blackout fades and the
      // header moves to the board. Once it arrives, the wager button plays, and 0.3 seconds later
      // the players appear, followed by their ranks and crown.
      this.roundHeader.PopInRoundHeader(delegate
      {
        this.FadeOutBlackout();

        this.roundHeader.PrepareForMove();

        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("finalJeopardyIntro", Vector3.zero);

        this.contentAnimator.Play();

        this.roundHeader.MoveToClueBoard(delegate
        {
          this.wagerButton.Play();

          this.Schedule(0.3f, () => this.players.Show(() => this.players.ShowRanksAndCrown()));

          if (afterAnimations != null)
          {
            afterAnimations();
          }
        });
      });
    }

    private void PerformDailyDoubleAnimations(UnityEngine.Events.UnityAction afterAnimations)
    {
      float wagerAmountAnimDuration = this.wagerAmount.Play();

      // Play receives the amount animation's duration, and completion is scheduled at the sum of
      // both durations, e.g. 0.8 + 0.4 = 1.2 seconds.
      float wagerButtonAnimDuration = this.wagerButton.Play(wagerAmountAnimDuration);

      this.players.UserPlayer.AnimateDailyDouble(wagerAmountAnimDuration * 0.5f);

      this.Schedule(wagerAmountAnimDuration + wagerButtonAnimDuration, delegate
      {
        if (afterAnimations != null)
        {
          afterAnimations();
        }
      });
    }

    private void Blackout()
    {
      foreach (Image image in this.blackoutList)
      {
        image.color = UnityEngine.Color.gray;
      }
    }

    private void FadeOutBlackout()
    {
      foreach (Image image in this.blackoutList)
      {
        // Each image fades back to white over one second, starting after a half-second delay.
        LeanTweenHelper.ImageColor(image, UnityEngine.Color.white, 1.0f).setDelay(0.5f);
      }
    }
  }
}
