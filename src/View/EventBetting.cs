/*
 * Shows a row of bet-tier buttons for an event stage and, when one is chosen, updates the arrows,
 * button animations and the tweened reward and event-points counters. Initialize stores the user,
 * stage, tiers and callback, prices each button for its tier, zeroes both counters, then schedules
 * an automatic selection of the configured tier after a delay. OnBetButtonClick serves both real
 * clicks and that scheduled call; currentRewardValue and currentPointsValue carry each tween's
 * starting point from one selection to the next.
 */
using System.Collections.Generic;
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    public class EventBetting : MonoBehaviour
    {
        [SerializeField]
        private List<BettingButton> bettingButtons;
        [SerializeField]
        private float delayBeforeSelectingBtn;
        [SerializeField]
        private Image eventPointsIcon;
        [SerializeField]
        private GameObject leftArrow;
        [SerializeField]
        private GameObject rightArrow;
        [SerializeField]
        private Text rewardText;
        [SerializeField]
        private Text eventPointsText;
        [SerializeField]
        private TextType pointsTextSize;
        [SerializeField]
        private int intiaillySelectedTier;
        [SerializeField]
        private Image winningsCurrencyIcon;
        [SerializeField]
        private Sprite softCurrencyWinningsIcon;
        [SerializeField]
        private Sprite hardCurrencyWinningsIcon;
        [SerializeField]
        private SpriteDictionary currencyIcons;
        
        private UnityAction<int> onBetSelect;
        private List<EventBetTier> betTiers;
        private long currentRewardValue;
        private int currentPointsValue;
        private Model.Stage stage;
        private User user;

        public void Initialize(User user, Model.Stage stage, List<EventBetTier> betTiers, UnityAction<int> onBetSelect)
        {
            this.onBetSelect = onBetSelect;
            this.betTiers = betTiers;
            this.stage = stage;
            this.user = user;

            // Any reward currency type other than "hard_currency" gets the soft-currency icon.
            winningsCurrencyIcon.sprite = this.stage.RewardCurrencyType == "hard_currency" ? hardCurrencyWinningsIcon : softCurrencyWinningsIcon;
            
            // Button i is paired with betTiers[i], so betTiers needs at least as many entries as
            // there are buttons.
            for (var i = 0; i < bettingButtons.Count; i++)
            {
                var cost = stage.NonZeroCost(user.Level, betTiers[i]);
                
                bettingButtons[i].Initialize(OnBetButtonClick, i, cost.Amount, currencyIcons.Get(cost.ItemReference));
            }

            // Starting from zero makes the first selection count up from 0.
            currentRewardValue = 0;
            rewardText.text = TextFormatter.Commas(currentRewardValue);

            currentPointsValue = 0;
            eventPointsText.text = currentPointsValue.ToString();

            eventPointsIcon.sprite = stage.ThemedStageIcon();

            // onBetSelect is therefore first invoked after the delay, not during Initialize.
            this.Schedule(delayBeforeSelectingBtn, () =>
            {
                OnBetButtonClick(intiaillySelectedTier);
            });
        }

        public void ShowAsFree(bool free)
        {
            for (var i = 0; i < bettingButtons.Count; i++)
            {
                bettingButtons[i].ShowAsFree(free);
            }
        }

        private void OnBetButtonClick(int index)
        {
            var endingPointsValue = EventPoints.GetMaxEventPointsForStage(stage, betTiers[index]);

            onBetSelect(index);
            
            // With three buttons, index 0 shows only the right arrow, index 2 only the left, and
            // index 1 both.
            rightArrow.SetActive(index < bettingButtons.Count - 1);
            leftArrow.SetActive(index > 0);

            // Triggers are cleared on every button first, so one queued by an earlier selection
            // cannot replay after this shrink or grow.
            for (var i = 0; i < bettingButtons.Count; i++)
            {
                bettingButtons[i].ResetAllTriggers();
            
                if (i == index)
                {
                    continue;    
                }
                
                bettingButtons[i].TriggerShrink();
            } 
            
            bettingButtons[index].TriggerGrowth();
            
            // For example, a maximum reward of 1000 with multiplier 1.5 gives 1500; the cast
            // truncates any fraction.
            var endingRewardValue = (int)(stage.MaxCurrencyRewarded(user) * betTiers[index].RewardMultiplier);

            LeanTweenHelper.TweenCash(rewardText, currentRewardValue, endingRewardValue, 1f, false);
            
            // Stored at once rather than when the tween ends, so a reselection mid-tween starts
            // from this target, not from the number on screen.
            currentRewardValue = endingRewardValue;
            
            // Points are shown as a plain number, while the reward uses cash formatting.
            LeanTweenHelper.TweenCount(eventPointsText, currentPointsValue, endingPointsValue, 1f,
                delegate(long points)
                {
                    return points.ToString();
                });
            
            currentPointsValue = endingPointsValue;
        }
    }
}
