/*
 * Fills a generic confirmation prompt from ModalData and binds its buttons to the given actions.
 * Each optional element is written only when the prefab assigns it.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class ConfirmationModal : Modal<ModalData> 
{
    [UnityEngine.SerializeField]
    private Text title;
    [UnityEngine.SerializeField]
    private Text description;
    [UnityEngine.SerializeField]
    private JButton cancelButton;
    [UnityEngine.SerializeField]
    private Text actionButtonText;

    [UnityEngine.SerializeField]
    private Image valrovanImage;
    
    public override void Show(ModalData obj, Dictionary<Utilities.ModalAction, UnityAction> actions)
    {
        gameObject.SetActive(true);

        // The null checks let prefab variants leave out any of these elements.
        if (title != null)
        {
            title.text = obj.Title.Translate();
        }

        if (description != null)
        {
            description.text = obj.Description.Translate();
        }

        if (actionButtonText != null)
        {
            actionButtonText.text = obj.ActionButtonText.Translate();
        }

        if (ActionButton != null)
        {
            // Submit is looked up only when an action button exists, so prompts without one need
            // no Submit entry. A missing key throws KeyNotFoundException.
            ActionButton.SetAction(actions[Utilities.ModalAction.Submit]);
        }

        if (CloseButton != null)
        {
            CloseButton.SetAction(actions[Utilities.ModalAction.Close]);
        }
        
        if (cancelButton != null)
        {
            // Cancel and close both run the same Close action.
            cancelButton.SetAction(actions[Utilities.ModalAction.Close]);
        }

        // With None, the sprite from the prefab or from an earlier use stays; valrovanImage is
        // filled only when it is assigned.
        if (obj.Emotion != ValrovanEmotion.None && valrovanImage != null)
        {
            valrovanImage.sprite = obj.Emotion.Sprite();
        }
    }
}
