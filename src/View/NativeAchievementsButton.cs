/*
 * Button to the platform's own achievements screen; Initialize hides it and picks its icon, and it
 * stays hidden until ShowButton.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class NativeAchievementsButton : MonoBehaviour
    {
        [SerializeField] private JButton button;
        [SerializeField] private GameObject gameCenter;
        [SerializeField] private GameObject googlePlay;

        public void Initialize(string deviceGamePlatform, UnityAction onClick)
        {
            gameObject.SetActive(false);
            // One icon shows for game_center or play_games; any other platform string hides both.
            gameCenter.SetActive(deviceGamePlatform == "game_center");
            googlePlay.SetActive(deviceGamePlatform == "play_games");
            button.SetAction(onClick);
        }

        public void ShowButton()
        {
            gameObject.SetActive(true);
        }
    }
}
