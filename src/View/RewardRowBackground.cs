/*
 * Alternates dark and light row backgrounds by index and toggles the reward-tier highlight, which
 * Awake hides at start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class RewardRowBackground : MonoBehaviour
    {
        [SerializeField] private GameObject darkBackground = null;
        [SerializeField] private GameObject lightBackground = null;
        [SerializeField] private RewardTierHighlight highlight = null;

        public void InitializeWithoutHighlight(int index)
        {
            // Index 0 is light and index 1 is dark. A negative odd index gives -1 from %, so
            // neither background shows.
            darkBackground.SetActive(index % 2 == 1);
            lightBackground.SetActive(index % 2 == 0);
            highlight.gameObject.SetActive(false);
        }

        public void ToggleHighlight(bool on)
        {
            highlight.gameObject.SetActive(on);
        }

        private void Awake()
        {
            highlight.gameObject.SetActive(false);
        }
    }
}
