/*
 * Drives the win-streak modal through Animator triggers and coordinates it with the top bar, which
 * SetTopBar must provide before Show or AnimateCharge is called. Show resets the alpha, shows the
 * top bar and stores whenShown. FinishedShowing plays the button animation and then calls
 * whenShown. AnimateCharge queues the hard-currency expand, change tween, contract and hide. After
 * the contract it triggers Replay and stores onComplete, which FinishedReplayAnimation then calls.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class SaveWinStreakModalContentAnimator : ModalContentAnimator
{
    [SerializeField] private SimpleAnimator buttonAnimator;
    [SerializeField] private CanvasGroup canvasGroup;

    private TopBar topBar;
    private UnityAction whenShown;
    private UnityAction whenReplayAnimationComplete;

    public override void Show(UnityAction whenShown = null)
    {
        canvasGroup.alpha = 1;
        topBar.QueueShow();
        topBar.Animate();
        this.whenShown = whenShown;
        Animator.SetTrigger("Show");
    }
 
    public override void Hide(UnityAction whenHidden = null)
    {
        // Stored in the base WhenHidden, where the base class can call it once the hide ends.
        WhenHidden = whenHidden;
        Animator.SetTrigger("Hide");
        
        // The "winStreakBreak" audio event fires on every hide.
        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("winStreakBreak", Vector3.zero);
    }

    public void SetTopBar(TopBar topBar)
    {
        this.topBar = topBar;
    }

    public void AnimateCharge(int amount, UnityAction onComplete)
    {
        // The change text shows the given amount during the tween.
        var topBarProperties = new CurrencyTextAnimPropertiesBuilder()
            .ShowChangeText(true)
            .AmountChangedBy(amount)
            .Build();

        topBar.QueueExpandHard();
        topBar.QueueTweenHard(topBarProperties);
        topBar.QueueContractHard(() =>
        {
            Animator.SetTrigger("Replay");
            // The callback waits for FinishedReplayAnimation, not for the end of the top-bar
            // queue.
            whenReplayAnimationComplete = onComplete;
        });
        topBar.QueueHide();
        topBar.Animate();
    }

    public void FinishedReplayAnimation()
    {
        if (whenReplayAnimationComplete != null)
        {
            whenReplayAnimationComplete();
        }
    }

    public void FinishedShowing()
    {
        buttonAnimator.Play();

        if (whenShown != null)
        {
            whenShown();
        }
    }
}
