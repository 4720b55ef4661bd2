/*
 * Lobby button for achievements that hides itself when nothing is left to do and otherwise shows a
 * badge counting achievements ready to claim. It recounts on Initialize and on each
 * PlayerAchievementStore update, subscribing in Start and unsubscribing in OnDestroy.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class AchievementsButton : LobbyNotificationButton
    {
        public override void Initialize(UnityAction onClick, GameObject container)
        {
            base.Initialize(onClick, container);
            UpdateDisplay();
        }

        private void Start()
        {
            PlayerAchievementStore.OnUpdate += UpdateDisplay;
        }

        private void OnDestroy()
        {
            PlayerAchievementStore.OnUpdate -= UpdateDisplay;
        }

        private void UpdateDisplay()
        {
            int completableCount = 0;
            int completedCount = 0;
            int inProgressCount = 0;
            foreach (Achievement achievement in AchievementStore.Visible()) {
                PlayerAchievement playerAchievement = PlayerAchievementStore.Get(achievement.Reference);
                // Each visible achievement lands in exactly one bucket: completed but unclaimed,
                // completed and claimed, or not completed whatever its claim flag.
                if (!playerAchievement.Claimed && playerAchievement.Completed) {
                    completableCount++;
                } else if (playerAchievement.Completed) {
                    completedCount++;
                } else {
                    inProgressCount++;
                }
            }
            // Example: two claimed completions and one unclaimed one give completable 1 and in
            // progress 0, so the button shows with badge 1. If all are claimed it hides, as it
            // also does when no achievements are visible.
            if (inProgressCount == 0 && completableCount == 0) {
                SetActive(false);
            } else {
                SetActive(true);
                // The second argument comes from settings, with 10 as the fallback passed to
                // GetInt.
                SetNotification(completableCount, SettingsStore.GetInt("unclaimed_achievements_notification_bubble_max", 10));
            }
        }
    }
}
