/*
 * Shows a soft-currency reward and, when the action button is pressed, grants the amount, logs the
 * collection and plays the reward animation. Initialize must run before OnOpen, because it stores
 * the user, top bar and amount, builds the submit action and creates the button registry. Animate
 * plays the TV animation, fades the content out and then queues the currency icons flying into the
 * top bar. The caller's close action runs after the configured total time. OnClose re-enables the
 * TV animator, resets it and restores the content alpha, so the next open starts from the initial
 * state.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class RewardedAdModal : MonoBehaviour, IAnimatableModal
{
    /// <summary>
    /// Delay before the close action runs; Animate returns this configured value instead of the
    /// measured clip length.
    /// </summary>
    [SerializeField] private float totalAnimationTimeGuess;
    /// <summary>
    /// Subtracted from the clip length to decide when the top-bar sequence starts.
    /// </summary>
    [SerializeField] private float topBarExpansionTimeGuess;

    [SerializeField] private CanvasGroup fadeableContent;
    
    [SerializeField] private Text amountText;
    [SerializeField] private CurrencyAnimator[] animatableIcons;
    [SerializeField] private Animator tvAnimator;
    [SerializeField] private ModalContentAnimator modalAnimator;
    [SerializeField] private JButton actionButton;
    
    private ButtonRegistry buttonRegistry;

    private User user;
    private TopBar topBar;
    private int amount;
    private UnityAction submitAction;

    public bool HideWhenOtherModalShowsOnTop { get { return false; } }
    public NewDismissability Dismissability { get { return NewDismissability.NotDismissable; } }
    public ModalContentAnimator Animator { get { return modalAnimator; } }
    
    public void OnOpen()
    {
        amountText.text = TextFormatter.Cash(amount);
        actionButton.SetAction(submitAction);
    }

    public void OnClose()
    {
        tvAnimator.enabled = true;
        tvAnimator.SetTrigger("Reset");
        fadeableContent.alpha = 1;
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        buttonRegistry.RemoveActions();
    }

    public void Initialize(User user, int amount, TopBar topBar, IModalCloseAction afterAnimate)
    {
        this.user = user;
        this.topBar = topBar;
        this.amount = amount;

        buttonRegistry = new ButtonRegistry(new[] { actionButton });
        
        submitAction = () =>
        {
            // The top bar's soft-currency display is paused before the grant, and the queued tween
            // in Animate moves it later.
            this.topBar.PauseSoftCurrencyUpdate();
            this.user.GrantSoftCurrency(amount);
            JeopardyLogger.RewardedAdCurrencyCollect("soft_currency", amount);
            var time = Animate();
            this.Schedule(time, afterAnimate.Invoke);
        };
    }

    private float Animate()
    {
        tvAnimator.SetTrigger("Start");
        
        // Worked example: a 3 s clip with topBarExpansionTimeGuess 1 starts the top bar at 2 s,
        // and the content fade lasts 3 × 0.4 = 1.2 s.
        var totalTime = tvAnimator.GetCurrentAnimatorStateInfo(0).length;
        var lastPartAnimationTime = totalTime - topBarExpansionTimeGuess;

        LeanTween.alphaCanvas(fadeableContent, 0, totalTime * 0.4f);

        this.Schedule(lastPartAnimationTime, () =>
        {
            // Queue order: expand, then the icons are sent up inside the expand callback, then
            // tween and contract. Animate runs the queue.
            topBar.QueueExpandSoft(() =>
            {
                for (var i = 0; i < animatableIcons.Length; ++i)
                {
                    animatableIcons[i].Initialize(true);
                    animatableIcons[i].SendUp(null, topBar.SoftCurrency.RectTransform);
                }
            });
            topBar.QueueTweenSoft();
            topBar.QueueContractSoft();
            topBar.Animate();
        });

        // The animator is disabled once the clip ends; OnClose re-enables it and sends Reset.
        this.Schedule(totalTime, () => tvAnimator.enabled = false);

        return totalAnimationTimeGuess;
    }
}
