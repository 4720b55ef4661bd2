/*
 * Shows the daily-goals lobby button only while the feature is enabled and an unclaimed goal
 * exists. Its bubble counts unclaimed completed goals, capped by a setting, and it refreshes on
 * every goal store update between Start and OnDestroy.
 */
using UnityEngine.Events;

namespace View {
  public class GoalsButton : LobbyNotificationButton {
    public override void Initialize(UnityAction onClick, UnityEngine.GameObject container) {
      base.Initialize(onClick, container);
      UpdateDisplay();
    }

    private void UpdateDisplay() {
      if (Feature.Disabled("daily_goals") || !PlayerGoalStore.HasUnclaimedGoal) {
        SetActive(false);
        return;
      }
      SetActive(true);
      SetNotification(PlayerGoalStore.NumberOfUnclaimedCompletedGoals,
        SettingsStore.GetInt("unclaimed_goals_notification_bubble_max", defaultValue: 10));
    }

    void Start() {
      PlayerGoalStore.OnUpdate += UpdateDisplay;
    }
    
    void OnDestroy() {
      PlayerGoalStore.OnUpdate -= UpdateDisplay;
    }
  }
}
