/*
 * Blank leaderboard row whose background sprite is chosen from the row index by
 * LeaderboardEntry.Background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class EmptyBackfillLeaderboardEntry : MonoBehaviour
    {
        [SerializeField]
        private Image background;

        public void Initialize(int index)
        {
            background.sprite = LeaderboardEntry.Background(index);
        }
    }
}
