/*
 * Shows a review prompt that cannot be dismissed until the user answers, stores the answer through
 * ReviewPromptManager and logs both the appearance and the choice. Show wires the close button to
 * a "later" answer and the action button to a "yes" answer. Each answer makes the modal
 * dismissable before it calls the matching action from the caller's dictionary. SetUpAnimators
 * starts the button shine and installs a BeforeHideAction that stops the shine before the hide
 * continues.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities;

public class ReviewPromptModal : Modal<ReviewPromptManager.ShowPromptTrigger>
{
    [SerializeField] private GenericShineAnimator actionButtonShineAnimator;
    
    public override void Show(ReviewPromptManager.ShowPromptTrigger obj, Dictionary<ModalAction, UnityEngine.Events.UnityAction> actions)
    {
        Dismissability = DismissabilityType.NotDismissable;

        gameObject.SetActive(true);
        ActionButton.Interactable = true;

        SetUpAnimators();

        // Trigger code for logging, e.g. a trigger whose enum value is 2 gives "t_2".
        var logValueForTrigger = "t_" + (int) obj;
        var sourceSink = "review_popup_";
        if (obj == ReviewPromptManager.ShowPromptTrigger.LobbyButton)
        {
            sourceSink = "review_lobby_";
        }
        // The value returned by UpdateNumberOfTimesShown is appended once per Show, e.g.
        // "review_lobby_3" when opened from the lobby button.
        sourceSink = sourceSink + ReviewPromptManager.UpdateNumberOfTimesShown();
        CloseButton.SetAction( () =>
            {
                ReviewPromptManager.PromptResponse(false, false, SystemTime.Now);
                JeopardyLogger.ReviewPromptChoice("later", logValueForTrigger, sourceSink);
                // The action button is disabled, so "yes" cannot also be sent after choosing
                // "later".
                ActionButton.Interactable = false;
                Dismissability = DismissabilityType.Dismissable;
                // The dictionary must hold both Close and Submit; a missing key makes the indexer
                // throw KeyNotFoundException when the button is tapped.
                actions[ModalAction.Close]();
            }
        );

        ActionButton.SetAction( () =>
            {
                ReviewPromptManager.PromptResponse(true, false, SystemTime.Now);
                JeopardyLogger.ReviewPromptChoice("yes", logValueForTrigger, sourceSink);
                Dismissability = DismissabilityType.Dismissable;
                actions[ModalAction.Submit]();
            }
        );

        ContentAnimator.Show();
        
        
        JeopardyLogger.ReviewPromptAppear(logValueForTrigger, sourceSink);
    }

    private void SetUpAnimators()
    {
        actionButtonShineAnimator.StartIdleAnimation();
        
        BeforeHideAction = onComplete =>
        {
            actionButtonShineAnimator.StopIdleAnimation();
            onComplete();
        };
    }
}
