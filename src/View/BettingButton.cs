/*
 * One selectable bet button: Initialize stores the bet value, shows it as cash with a currency
 * icon and wires clicks to a shared callback with this button's index. TriggerGrowth and
 * TriggerShrink fire animator triggers and swap between selected and selectable sprites.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class BettingButton : MonoBehaviour
    {
        [SerializeField] private JButton button;
        [SerializeField] private Animator animator;
        [SerializeField] private Image buttonImage;
        [SerializeField] private Sprite selectableImage;
        [SerializeField] private Sprite selectedImage;
        [SerializeField] private Text betValueText;
        [SerializeField] private GameObject freeRoundIndicator;
        [SerializeField] private Image currencyIcon;

        public long BetValue { get; set; }

        public void Initialize(UnityAction<int> onClick, int index, long betValue, Sprite currencyIconSprite)
        {
            // The index lets one shared handler tell which button was pressed.
            button.SetAction(onClick, index);
            buttonImage.sprite = selectableImage;
            BetValue = betValue;
            betValueText.text = TextFormatter.Cash(betValue);
            currencyIcon.sprite = currencyIconSprite;
        }

        public void ShowAsFree(bool free)
        {
            freeRoundIndicator.SetActive(free);
        }

        public void TriggerGrowth()
        {
            animator.SetTrigger("Grow");
            buttonImage.sprite = selectedImage;
        }

        public void TriggerShrink()
        {
            animator.SetTrigger("Shrink");
            buttonImage.sprite = selectableImage;
        }

        /// <summary>
        /// Animator triggers stay set until a transition consumes them, so callers clear both
        /// before firing a new one to stop a stale trigger replaying.
        /// </summary>
        public void ResetAllTriggers()
        {
            animator.ResetTrigger("Grow");
            animator.ResetTrigger("Shrink");
        }
    }
}
