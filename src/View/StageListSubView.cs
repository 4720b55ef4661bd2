/*
 * Wraps a Carousel of stage cards with up and down arrows and an optional back button.
 * InitializeLayout has to run before Initialize, because Initialize reads showBackButton, which
 * only InitializeLayout sets. Show and Hide toggle the object, and OnShow refocuses the carousel
 * on its initial stage. The arrows are hidden at the carousel's ends and refreshed through a
 * callback handed to the carousel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace View
{
  public class StageListSubView : MonoBehaviour
  {
    [SerializeField] private Carousel carousel;
    [SerializeField] private JButton backButton;
    [SerializeField] private JButton upArrow;
    [SerializeField] private JButton downArrow;
    private Func<string> getInitialStageToFocusOn;
    private bool showBackButton;

    private bool showing;

    private static bool DisplayStageDescription
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// The arrow-refresh method goes to the carousel so it can update the arrows after its own
    /// moves. The focus function is only stored here and is evaluated at each OnShow.
    /// </summary>
    public void Initialize(List<Model.Stage> stageModels, UnityAction<Model.Stage> viewStageAction, bool showComingSoon, Func<string> getInitialStageToFocusOn, Func<bool> getParentPanelIsFocused, bool unlockingStage = false, UnityAction backButtonAction = null, UnityAction<RectTransform> showWinStreakModal = null, UnityAction<RectTransform, Model.Stage> showMasteryInfo = null)
    {
      carousel.Initialize(stageModels, viewStageAction, unlockingStage, SetArrowsVisibleBasedOnCarouselState, showWinStreakModal, showMasteryInfo, getParentPanelIsFocused, showComingSoon);
      backButton.gameObject.SetActive(showBackButton);
      if (showBackButton)
      {
        backButton.SetAction(backButtonAction);
      }
      upArrow.SetAction(() => carousel.TransitionUp());
      downArrow.SetAction(() => carousel.TransitionDown());
      this.getInitialStageToFocusOn = getInitialStageToFocusOn;
    }
    public void InitializeLayout(CarouselCardStatePositions positions, CarouselCardStateScales scales, bool showBackButton)
    {
      carousel.InitializeLayout(positions, scales);
      this.showBackButton = showBackButton;
    }

    public void Show()
    {

      // Activation happens before the check, so repeated Show calls still reactivate the object,
      // but OnShow runs only on the change from hidden to shown.
      gameObject.SetActive(true);

      if (showing)
        return;

      showing = true;

      OnShow();
    }

    public void Hide()
    {
      gameObject.SetActive(false);

      if (!showing)
        return;

      // Clearing the flag makes the next Show refocus the initial stage.
      showing = false;
    }

    /// <summary>
    /// Calls the stored focus function, so Initialize must have run first or the call throws on a
    /// null delegate.
    /// </summary>
    public void OnShow()
    {
      carousel.FocusOnInitialStage(getInitialStageToFocusOn());
      SetArrowsVisibleBasedOnCarouselState();
    }

    public int GetNumberOfStagesShown()
    {
      return carousel.GetNumberOfStagesShown();
    }

    public Stage GetStageInFocus()
    {
      return carousel.StageInFocus;
    }

    public void FocusOnStage(string reference, bool animate)
    {
      carousel.FocusOnStage(reference, animate);
    }

    public void ShowRecentlyUnlockedStage(string stageReference, UnityAction<Model.Stage> onUnlockComplete)
    {
      carousel.ShowRecentlyUnlockedStage(stageReference, onUnlockComplete);
    }

    public void ShowStageContentAfterUnlock(UnityAction onComplete)
    {
      carousel.ShowStageContentAfterUnlock(onComplete);
    }

    private void SetArrowsVisibleBasedOnCarouselState()
    {
      // For example, when the carousel is AtTop the up arrow is hidden and the down arrow shows
      // unless it is also AtBottom.
      upArrow.gameObject.SetActive(!carousel.AtTop);
      downArrow.gameObject.SetActive(!carousel.AtBottom);
    }

    private void OnGUI()
    {
    }
  }
}
