/*
 * Button for the platform's native leaderboard. Initialize shows it at once with its icon and a
 * label translated from the platform string, and the click action is set separately through
 * SetAction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class NativeLeaderboardButton : MonoBehaviour
    {
        [SerializeField] private Text label;
        [SerializeField] private JButton button;
        [SerializeField] private GameObject gameCenter;
        [SerializeField] private GameObject googlePlay;

        public void Initialize(string deviceGamePlatform)
        {
            label.text = TranslationStore.GetTranslation(deviceGamePlatform);
            gameObject.SetActive(true);
            // Any platform other than game_center or play_games leaves both icons hidden.
            gameCenter.SetActive(deviceGamePlatform == "game_center");
            googlePlay.SetActive(deviceGamePlatform == "play_games");
        }

        public void SetAction(UnityAction action)
        {
            button.SetAction(action);
        }
    }
}
