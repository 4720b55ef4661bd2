/*
 * Fills a plain title, description and action-button modal from ModalData, translating each text
 * and skipping any Text field left unassigned, then runs a per-frame callback taken from the data
 * while the object is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities;

/// <summary>
/// Un-animated title/description/action modal
/// </summary>
public class InformationModal : Modal<ModalData>
{

    [SerializeField] private Text title;
    [SerializeField] private Text description;
    [SerializeField] private Text actionButtonText;
    [SerializeField] private Image valrovan;
    [SerializeField] private CanvasGroup contentCanvasGroup;

    private UnityAction callOnUpdate;

    public override void Show(ModalData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        contentCanvasGroup.alpha = 0f;
        gameObject.SetActive(true);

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

        // All three buttons take the Submit action, so closing or tapping outside behaves the same
        // as the main button; the actions dictionary must hold a Submit entry or the lookup
        // throws.
        if (ActionButton != null)
        {
            ActionButton.SetAction(actions[ModalAction.Submit]);
            CloseButton.SetAction(actions[ModalAction.Submit]);
            OverlayExitButton.SetAction(actions[ModalAction.Submit]);
        }

        callOnUpdate = obj.CallOnUpdate;

        if (valrovan != null)
        {
            // A None emotion falls back to the OhWell sprite.
            var showAlternateValrovan = (obj.Emotion == ValrovanEmotion.None);
            valrovan.sprite = showAlternateValrovan ? ValrovanEmotion.OhWell.Sprite() : obj.Emotion.Sprite();
        }
    }

    void Update()
    {
        callOnUpdate.SafeInvoke();
    }
}
