/*
 * Button that opens the full rewards list and picks its icon from the main reward's item
 * reference.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View.Leaderboards
{
    public class MoreRewardsButton : MonoBehaviour
    {
        [SerializeField] private JButton button;
        [SerializeField] private Image rewardsImage;
        [SerializeField] private Sprite softCurrencySprite;
        [SerializeField] private Sprite hardCurrencySprite;

        public void Initialize(UnityAction onClick, string itemReference)
        {
            button.SetAction(onClick);
            // Only the exact string soft_currency shows the soft icon; any other value, including
            // null, shows the hard one.
            rewardsImage.sprite = itemReference == "soft_currency" ? softCurrencySprite : hardCurrencySprite;
        }
    }
}
