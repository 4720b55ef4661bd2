/*
 * Drives the reward part of the results animation: it sets up the XP, currency and event-point
 * animators, triggers the panel's Animator, and plays the award sequence. Rewards go out in a
 * fixed order: currency into the top bar, then XP, then the top bar's level progress, and only
 * then the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Game.Logic;
using Model;
using DarkTonic.MasterAudio;

namespace View
{
    public class FinalResultsRewardsAnimator : MonoBehaviour
    {
        [SerializeField]
        CurrencyAnimator xp;

        [SerializeField]
        CurrencyAnimator currency;

        [SerializeField]
        CurrencyAnimator eventPoints;

        [SerializeField]
        Animator animator;

        [SerializeField]
        SpriteDictionary currencyIcons;

        TopBar topBar;

        /// <summary>
        /// Set by BeginAnimation and needed by IntroAnimationFinished.
        /// </summary>
        FinalResultsViewAnimator parent;
        int currencyIndex;

        public RectTransform CurrencyIconRectTransform
        {
            get {
                return currency.StaticIcon.rectTransform;
            }
        }

        public void Initialize(FinalResultsData data, TopBar topBar)
        {
            this.topBar = topBar;
            // XP flies only when more than 0 XP was won. Currency flies whenever an amount exists,
            // even when that amount is 0.
            this.xp.Initialize (data.XPWon != null && data.XPWon > 0, topBar.LevelProgress.Icon);
            currency.Initialize (data.WinRewardCurrencyAmount != null, topBar.SoftCurrency.RectTransform);

            var sprite = currencyIcons.Get(data.WinRewardCurrencyType);
            currency.SetSprite(sprite);
            // The flying and the static currency icons both use the sprite for the reward's
            // currency type.
            currency.StaticIcon.sprite = sprite;
        }

        public void BeginAnimation(FinalResultsViewAnimator view)
        {
            parent = view;
            animator.SetTrigger ("Start");
        }

        public void MoveEventsPointsTo(RectTransform t, UnityAction onComplete)
        {
            // Event points fly without a pop-in, straight to the given rect.
            eventPoints.InitializeAndSendUp (() => onComplete.SafeInvoke(), t, false);
        }

        public void SendCurrenciesUp(string currencyType, long amount, UnityAction onComplete)
        {
            // An amount of zero or less skips the currency tween and its sound and goes straight
            // to XP.
            if (amount > 0) {
                MasterAudio.FireCustomEvent ("awardSoftCurrency", Vector3.zero, true);
                topBar.TweenCurrencyByAmount (currencyType, amount, currency, null, () => MasterAudio.FireCustomEvent ("finalResultsAwarded", Vector3.zero, true), null, () => SendXpUp (onComplete));
            } else {
                SendXpUp (onComplete);
            }
        }

        void SendXpUp(UnityAction onComplete)
        {
            MasterAudio.FireCustomEvent ("awardXp", Vector3.zero, true);
            xp.SendUp (()  => {
                MasterAudio.FireCustomEvent ("finalResultsAwarded", Vector3.zero, true);
                topBar.TweenLevelProgress (onComplete);
            });
        }

        public void HideRewards()
        {
            animator.SetTrigger("SlideOut");
        }

        /// <summary>
        /// Resumes the parent animator, so BeginAnimation must have run first.
        /// </summary>
        void IntroAnimationFinished()
        {
            parent.Continue ();
        }
    }
}
