/*
 * Shows a collectible tier during the results sequence, flies each granted collectible icon to its
 * slot, then hides the tier and continues the parent queue. BeginAnimation makes the tier visible.
 * FinishedShowing and FinishedHiding, called when the show and hide finish, drive the rest. The
 * hiding flag tells the two callbacks apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace View
{
  public class ResultsCollectibleTierAnimator : MonoBehaviour
  {
    [SerializeField] private Animator animator;

    [SerializeField] private float delayBeforeAnimatingCollectibles;
    [SerializeField] private float delayBetweenCollectibles;
    [SerializeField] private float delayToHideTier;

    private FinalResultsViewAnimator parent;

    private bool hiding;

    private List<FinalResultsCollectible> collectibles;
    private FinalResultsCollectibleTier collectibleTier;

    public void Initialize(List<FinalResultsCollectible> collectibles, FinalResultsCollectibleTier collectibleTier)
    {
      this.collectibles = collectibles;
      this.collectibleTier = collectibleTier;
    }

    public void BeginAnimation(FinalResultsViewAnimator parent)
    {
      this.parent = parent;
      animator.SetBool("Visible", true);
    }

    public void FinishedShowing()
    {
      // Runs only before hiding starts, so a repeat show callback does not send the collectibles
      // again.
      if (!hiding)
      {
        StartCoroutine(Gilbert.Wait(delayBeforeAnimatingCollectibles, () => {
          var lastTween = StartSendingCollectiblesToPanel();
          // Hiding is set before HideTierAfter runs. When there is no tween, the tier hides at
          // once, and FinishedHiding must already see the flag.
          hiding = true;
          HideTierAfter(lastTween);
        }));
      }
    }

    public void FinishedHiding()
    {
      // A hide callback before the tier has shown is ignored. Only the real hide continues the
      // parent.
      if (hiding)
      {
        FinishedAnimating();
      }
    }

    private void FinishedAnimating()
    {
      parent.Continue();
    }

    private LTDescr StartSendingCollectiblesToPanel()
    {
      LTDescr lastTween = null;

      for (var index = 0; index < collectibles.Count; index++)
      {
        var subjectReference = collectibles[index].PlayerCollectibleModel.Reference;
        var rectTransform = collectibleTier.GetRectTransformForCollectibleType(subjectReference);
        // Icons are staggered. With delayBetweenCollectibles 0.2, three collectibles start at 0,
        // 0.2 and 0.4 seconds.
        float delay = index * delayBetweenCollectibles;
        var collectibleTween = collectibles[index].TweenIconTo(rectTransform);
        collectibleTween.AddDelay(delay);
        lastTween = collectibleTween.LastTween();
        // As each icon arrives, its slot's quantity is updated and a sound plays.
        lastTween.AddOnComplete(() => {
          collectibleTier.UpdateCollectibleQuantity(subjectReference);
          MasterAudio.FireCustomEvent("collectibleToPanel", Vector3.zero);
        });
      }

      return lastTween;
    }

    private void HideTierAfter(LTDescr lastTween)
    {
      if (lastTween == null)
      {
        animator.SetBool("Visible", false);
        return;
      }

      // The hide waits for the final collectible's tween, plus delayToHideTier.
      lastTween.AddOnComplete(() => {
        StartCoroutine(Gilbert.Wait(delayToHideTier, () => {
          animator.SetBool("Visible", false);
        }));
      });
    }
  }
}
