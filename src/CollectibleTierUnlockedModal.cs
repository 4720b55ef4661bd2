/*
 * Announces a larger currency pot when a collectible tier unlocks, showing the old capacity, the
 * new capacity and the increase. Initialize resets the visuals, clears the button, and builds a
 * submit action that claims the pot, logs it, animates the currency into the top bar and then
 * calls the caller's action. SetupForCollectibleFirstCompleteSetFTUE is called after Initialize.
 * It makes the modal not dismissable and wraps that action with a Pop trigger, so the button
 * handler cross-fades to the FTUE content instead of closing.
 */
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

public class CollectibleTierUnlockedModal : MonoBehaviour, IModal
{
    [SerializeField]
    private Text oldBankQuantity;
    [SerializeField]
    private Text newBankQuantity;
    [SerializeField]
    private Text bonusQuantity;
    [SerializeField]
    private Text bonusDescription;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private CanvasGroup bankCollectionContent;
    [SerializeField]
    private CanvasGroup ftueContent;
    [SerializeField]
    private CurrencyAnimator softCurrencyIcon;
    [SerializeField]
    private JButton actionButton;
    
    private CollectibleTier collectibleTier;
    private UnityAction submitAction;
    private UnityAction onDismiss;
    private IModalCloseAction closeAction;

    /// <summary>
    /// False keeps this modal visible when another modal opens over it.
    /// </summary>
    public bool HideWhenOtherModalShowsOnTop
    {
        get { return false; }
    }

    public NewDismissability Dismissability { get; private set; } // Note that because the ftue version of this modal has different implementations for OnDismiss and Submit, 
                                                                  // it is necessary to override this property after initialization.

    public void OnOpen()
    {
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
        onDismiss();
    }

    public void Initialize(CollectibleTier collectibleTier, TopBar topBar, UnityAction submitAction, UnityAction onDismiss, IModalCloseAction closeAction)
    {
        // This is reset on every Initialize, so the FTUE setup must come afterwards.
        Dismissability = NewDismissability.Dismissable;

        this.collectibleTier = collectibleTier;

        // Restores what an earlier FTUE run faded out or hid, so a reused modal starts on the bank
        // view.
        bankCollectionContent.alpha = 1f;
        bankCollectionContent.gameObject.SetActive(true);
        ftueContent.gameObject.SetActive(false);
        actionButton.gameObject.SetActive(true);

        actionButton.RemoveActions();

        //The animations/currency changes occurring should be done here, rather than as a submit action, so that the ftueModal has more flexibility
        this.submitAction = delegate
        {
            topBar.PauseSoftCurrencyUpdate();

            var payout = CurrencyPotStore.Claim();
            JeopardyLogger.CollectTierBonusJDPot(payout, this.collectibleTier.SetLevel); //There are no parameters about which the bonus appeared, since it is a JD-only reward

            topBar.QueueExpandSoft();           
            topBar.QueueTweenIconToSoftPopIn(softCurrencyIcon);
            topBar.QueueTweenSoft();           
            topBar.QueueContractSoft();

            topBar.Animate();

            // Inside this delegate, submitAction names the parameter, not the field, so this calls
            // the caller's action rather than recursing.
            submitAction();
        };

        this.closeAction = closeAction;
        this.onDismiss = onDismiss;

        // The previous tier supplies the old capacity. For example, 500 before and 800 now gives a
        // bonus text of a plus sign followed by 300 as formatted by Cash.
        var prevtier = CollectibleTierStore.Get(this.collectibleTier.SetLevel - 1);

        oldBankQuantity.text = TextFormatter.Cash(prevtier.CurrencyPotCapacity);
        newBankQuantity.text = TextFormatter.Cash(this.collectibleTier.CurrencyPotCapacity);

        string bonusText = TextFormatter.LeadingPlus(TextFormatter.Cash(this.collectibleTier.CurrencyPotCapacity - prevtier.CurrencyPotCapacity));
        bonusQuantity.text = bonusText;
        bonusDescription.text = TranslationStore.GetTranslation("jd_bank_increase", bonusText);
    }

    public void SetupForCollectibleFirstCompleteSetFTUE()
    {
        Dismissability = NewDismissability.NotDismissable;

        // Captured before reassignment so the wrapper can still run the Initialize action after it
        // triggers Pop.
        var oldSubmitAction = submitAction;
        submitAction = delegate
        {
            animator.SetTrigger("Pop");
            oldSubmitAction();
        };
    }

    private void ShowCollectibleFirstCompleteSetFTUEContent()
    {
        submitAction();

        // Waits for the animator's total time before fading. Bank content fades to alpha 0 over
        // 0.5 seconds, then FTUE content, which starts at alpha 0 to avoid a flash, fades to 1
        // over 0.5 seconds.
        this.Schedule(animator.TotalTime(), delegate
        {    
            ftueContent.alpha = 0f;

            ftueContent.gameObject.SetActive(true);
            LeanTween.alphaCanvas(bankCollectionContent, 0f, 0.5f).setOnComplete(delegate
            {
                bankCollectionContent.gameObject.SetActive(false);
                LeanTween.alphaCanvas(ftueContent, 1f, 0.5f);
            });
        });
    }

    private void ActivateButton()
    {
        actionButton.SetAction(() =>
        {
            if (Dismissability == NewDismissability.Dismissable)
            {
                animator.SetTrigger("Pop");
                submitAction();

                // Closing is delayed by the animation's length so that Pop plays out first.
                this.Schedule(animator.TotalTime(), closeAction.Invoke);
            }
            else if (ftueContent.gameObject.activeSelf)
            {
                // Returns before RemoveActions, so the handler stays bound while the FTUE content
                // is showing.
                return;
            }
            else
            {
                ShowCollectibleFirstCompleteSetFTUEContent();
                actionButton.gameObject.SetActive(false);
            }

            // Once it has acted, the button is cleared, so a second tap does nothing.
            actionButton.RemoveActions();
        });
    }
}
