/*
 * Lists the player's achievements as claimable entries and animates an entry out once its reward
 * is claimed. Initialize must run before OnOpen, because OnOpen hands closeAction to the
 * back-to-home header and every entry receives the stored topBar. OnOpen builds the header,
 * activates the object and rebuilds the entries from
 * PlayerAchievementStore.SortedPlayerAchievements. Each entry calls back into OnClaimAction, which
 * passes the claimed row and the rows below it to the animator. Only when that animation finishes
 * does it drop the entry from the list, destroy it and hand it to the claim listener.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;

public class AchievementsModal : MonoBehaviour, IModal {
  [SerializeField] private MultiPrefabInstantiator achievementEntriesPrefabber;
  [SerializeField] private RewardEntriesAnimator entriesAnimator;
  [SerializeField] private PrefabInstantiator backToHomeHeaderInstantiator;

  private User user;
  private TopBar topBar;
  
  private IModalCloseAction closeAction;
  private UnityAction<AchievementsModalEntry> claimAchievementListener;
  /// <summary>
  /// Kept in the same order as the instantiated rows, so a row's position here is its position on
  /// screen.
  /// </summary>
  private List<AchievementsModalEntry> achievementEntries = new List<AchievementsModalEntry>();

  public bool HideWhenOtherModalShowsOnTop {
    get { return false; }
  }

  public NewDismissability Dismissability {
    get { return NewDismissability.Dismissable; }
  }

  public void OnOpen() {
    
    BackToHomeHeader header = backToHomeHeaderInstantiator.Instantiate<BackToHomeHeader>();
    
    header.Initialize(closeAction.Invoke);
    gameObject.SetActive(true);
    PopulateAchievements();
  }

  public void OnClose() {
    
  }

  public void OnDismiss() {}

  public void Initialize(User user,
                         TopBar topBar,
                         IModalCloseAction closeAction,
                         UnityAction<AchievementsModalEntry> actionToBePerformedOnClaim) {
    this.user = user;
    this.topBar = topBar;
    this.closeAction = closeAction;
    claimAchievementListener = actionToBePerformedOnClaim;
  }

  private void PopulateAchievements() {
    // Rows from an earlier opening are destroyed before the store's list is instantiated again.
    achievementEntriesPrefabber.DestroyAllObjects();
    PlayerAchievementStore.SortedPlayerAchievements.ForEach(
      achievement => {
        AchievementsModalEntry entry = achievementEntriesPrefabber.InstantiateOneOfMany<AchievementsModalEntry>();
        entry.Initialize(achievement, topBar, OnClaimAction);
        achievementEntries.Add(entry);
      });
  }

  private void OnClaimAction(AchievementsModalEntry rewardToConsume) {
    // Matches by reference to find the claimed row's place in the list.
    int consumeRewardIndex = achievementEntries.FindIndex(achievementEntry => achievementEntry == rewardToConsume);
    List<RectTransform> rewardsToBeOffset = new List<RectTransform>();
    // Only rows after the claimed one are collected, since they are the ones the animator offsets
    // into the gap; claiming index 2 of 5 entries passes entries 3 and 4.
    for (int rewardIndex = consumeRewardIndex + 1; rewardIndex < achievementEntries.Count; rewardIndex++) {
      rewardsToBeOffset.Add(achievementEntries[rewardIndex].transform as RectTransform);
    }
    // Removal, destruction and the listener wait for the animation's completion callback, so the
    // row stays on screen while it animates.
    entriesAnimator.AnimateRewardConsumption(rewardToConsume.gameObject, rewardsToBeOffset, () => {
      achievementEntries.Remove(rewardToConsume);
      Destroy(rewardToConsume.gameObject);
      claimAchievementListener.SafeInvoke(rewardToConsume);
    });
  }
}
