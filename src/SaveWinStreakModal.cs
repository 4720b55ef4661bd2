/*
 * Shows the win-streak saver offer: the current streak count beside a new count of zero, and the
 * saver price for that streak on the submit button. Close disables the action button before
 * calling the caller's Close action, and the action button calls Submit directly. SetTopBar and
 * AnimateCharge pass through to the content animator, which must be a
 * SaveWinStreakModalContentAnimator, or the cast yields null. The replay-button shine starts on
 * Show and stops in BeforeHideAction.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Utilities;

public class SaveWinStreakModal : Modal<int>
{
    [SerializeField] private TextMeshProUGUI oldCountText;
    [SerializeField] private TextMeshProUGUI newCountText;
    [SerializeField] private Text submitButtonText;
    
    [SerializeField] private GenericShineAnimator replayButtonShineAnimator;

    /// <summary>
    /// Returning true lets this modal stack on top of other modals.
    /// </summary>
    public override bool AllowStacking { get { return true; } }

    public override void Show(int obj, Dictionary<ModalAction, UnityAction> actions)
    {
        gameObject.SetActive(true);
        SetUpShineAnimators();

        CloseButton.SetAction( () => 
            {
                ActionButton.Interactable = false;
                actions[ModalAction.Close]();
            }
        );

        ActionButton.SetAction(actions[ModalAction.Submit]);

        oldCountText.SetText(obj.ToString());
        newCountText.SetText("0");
        // Price from WinStreakStore for the streak passed to Show, e.g. the saver cost of tier 5
        // for a streak of 5.
        submitButtonText.text = WinStreakStore.SaverCostForTier(obj).ToString();
        
        ContentAnimator.Show();
    }

    public void SetTopBar(View.TopBar topBar)
    {
        (ContentAnimator as SaveWinStreakModalContentAnimator).SetTopBar(topBar);
    }

    public void AnimateCharge(int amount, UnityAction onComplete)
    {
        // When the modal is inactive the charge is skipped, and onComplete is never called.
        if (!gameObject.activeSelf)
        {
            return;
        }

        (ContentAnimator as SaveWinStreakModalContentAnimator).AnimateCharge(amount, onComplete);
    }

    private void SetUpShineAnimators()
    {
        replayButtonShineAnimator.StartIdleAnimation();
        
        BeforeHideAction = onComplete =>
        {
            replayButtonShineAnimator.StopIdleAnimation();
            onComplete();
        };
    }
}
