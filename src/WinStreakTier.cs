/*
 * Displays one win-streak tier row: its win count, reward amount and icon, background shade and
 * claimed checkmark. The modal calls Initialize while building rows. It then calls AnimateClaim on
 * the newly reached tier, which moves the reward into the top bar before ticking the checkmark.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;

public class WinStreakTier : MonoBehaviour
{
    [SerializeField] private Text tierWinsText;
    [SerializeField] private Text rewardAmountText;
    [SerializeField] private GameObject darkBackground;
    [SerializeField] private GameObject lightBackground;
    [SerializeField] private GameObject checkmark;
    [SerializeField] private Image rewardIcon;
    [SerializeField] private CurrencyAnimator tweenableRewardIcon;
    [SerializeField] private PrefabInstantiator highlightInstantiator;
    /// <summary>
    /// Kept from Initialize so AnimateClaim knows whether there is currency to tween.
    /// </summary>
    private int rewardAmount;

    private const float CHECKMARK_POP_IN_MAX_SCALE = 1.3f;
    private const float CHECKMARK_POP_IN_TIME = 1f;

    public PrefabInstantiator HighlightInstantiator
    {
        get
        {
            return highlightInstantiator;
        }
    }

    public void Initialize(int wins, int rewardAmount, Sprite icon, bool lightBackground, bool claimed)
    {
        this.rewardAmount = rewardAmount;
        tierWinsText.text = TranslationStore.GetTranslation("lobby.winstreak_modal.x_wins", wins);
        // Rows without a positive reward hide both the amount and the icon.
        if (rewardAmount <= 0)
        {
            rewardAmountText.gameObject.SetActive(false);
            rewardIcon.gameObject.SetActive(false);
        }
        else
        {
            rewardAmountText.text = rewardAmount.ToString();
            rewardIcon.sprite = icon;

            // The tweenable icon gets the same sprite, and its current position is recorded before
            // its animator is initialized.
            tweenableRewardIcon.SetSprite(icon);
            tweenableRewardIcon.SetOriginalPosition();
            tweenableRewardIcon.Initialize(true);
        }
        darkBackground.SetActive(!lightBackground);
        this.lightBackground.SetActive(lightBackground);
        checkmark.SetActive(claimed);
        if (claimed)
        {
            // Claimed rows dim both texts to half alpha, and both take the wins text's colour.
            Color color = tierWinsText.color;
            color.a = 0.5f;
            tierWinsText.color = color;
            rewardAmountText.color = color;
        }
    }

    public void AnimateClaim(TopBar topBar, UnityAction onComplete)
    {
        // A zero reward skips the currency tween, pops in the checkmark and completes at once.
        if (rewardAmount == 0)
        {
            checkmark.SetActive(true);
            LeanTweenHelper.PopIn(checkmark, CHECKMARK_POP_IN_MAX_SCALE, CHECKMARK_POP_IN_TIME);
            onComplete();
            return;
        }
        tweenableRewardIcon.gameObject.SetActive(true);
        topBar.QueueShow();
        // Hard currency is tweened from this row's icon into the top bar. One callback plays the
        // award sound and pops in the checkmark, and onComplete is passed as the final argument.
        topBar.TweenCurrencyByAmount("hard_currency", rewardAmount, tweenableRewardIcon, null, () =>
        {
            MasterAudio.FireCustomEvent("finalResultsAwarded", Vector3.zero, true);
            checkmark.SetActive(true);
            LeanTweenHelper.PopIn(checkmark, CHECKMARK_POP_IN_MAX_SCALE, CHECKMARK_POP_IN_TIME);
        }, null, onComplete);
    }
}
