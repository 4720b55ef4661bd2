/*
 * Hosts a stage list sub-view inside a carousel panel and keeps the panel's nav cell notification
 * bubble matched to how many stages should show a "new" icon. Initialize must run before the other
 * members, since each of them except the nav-cell check uses the sub-view or stage list it sets.
 * PrepareToFocusOnStage and FocusOnStage work as a pair: the first raises a flag so PreFocusIn
 * skips the sub-view's usual OnShow, and the second focuses the named stage and clears the flag at
 * the end of the frame.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using View;
using Utilities;

public class EventsPanel : Panel, ICarouselPanel {
  [SerializeField] private StageListSubViewInstantiator stageListSubViewPrefabber;

  private List<Model.Stage> stages;
  private StageListSubView stageListSubView;
  private bool aboutToFocusSpecificStage;

  public void Initialize(List<Model.Stage> stageModels, UnityAction<Model.Stage, ICarouselPanel> viewStageAction) {
    stages = stageModels;
    stageListSubView = stageListSubViewPrefabber.Instantiate<StageListSubView>();
    stageListSubViewPrefabber.Initialize<StageListSubView>();
    // The selection callback adds this panel as the second argument, so the receiver knows which
    // carousel panel the stage came from; the last lambda lets the sub-view ask whether the panel
    // is focused at the moment it checks.
    stageListSubView.Initialize(stageModels, (Model.Stage stage) => {
      viewStageAction.Invoke(stage, this);
    }, false, StageHelper.FirstSpecialStageReference, () => IsFocused);
    stageListSubView.Show();
  }

  public override void PreFocusIn() {
    if (aboutToFocusSpecificStage) {
      return;
    }
    stageListSubView.OnShow();
  }

  public override void FocusIn() {
    JeopardyLogger.EventsCarouselEnter();
  }

  public View.Stage GetStageInFocus() {
    return stageListSubView.GetStageInFocus();
  }

  public void ShowRecentlyUnlockedStage(string stageReference, UnityAction<Model.Stage> onUnlockComplete) {
    stageListSubView.ShowRecentlyUnlockedStage(stageReference, onUnlockComplete);
  }

  public void ShowRecentlyUnlockedStageContent(UnityAction onComplete) {
    stageListSubView.ShowStageContentAfterUnlock(onComplete);
  }

  public void PrepareToFocusOnStage() {
    aboutToFocusSpecificStage = true;
  }

  public void FocusOnStage(string reference, bool animate) {
    stageListSubView.FocusOnStage(reference, animate);
    // The flag is cleared only at frame end, so a PreFocusIn that runs later in this same frame
    // still sees it set.
    MonoBehaviourExtensions.OnFrameEnd(this, () => { aboutToFocusSpecificStage = false; });
  }

  private void Update() {
    UpdateNotificationStatus();
  }

  private void UpdateNotificationStatus() {
    if (NavCell == null) { return; }

    User user = Valrovan.Instance.User;
    // Recounted on every Update for the current user; for example, 12 qualifying stages with the
    // default max of 10 passes (12, 10) to CappedNumber, and 0 hides the bubble instead.
    int storedCount = stages.Filter(stage => StageHelper.ShouldShowNewIconForStage(stage, user)).Count;
    if (storedCount == 0) {
      NavCell.HideNotificationBubble();
    } else {
      int showCount = SettingsStore.GetInt("event_panel_notification_bubble_max", defaultValue: 10);
      NavCell.SetNotificationBubble(TextFormatter.CappedNumber(storedCount, showCount));
    }
  }
}
