/*
 * Shows a guide character with a message over the screen. It can resize two backgrounds, offset
 * the message, point an arrow and take over chosen buttons as close buttons. Show makes the modal
 * non-dismissable and applies the layout from ValrovanModalData. Every close path goes through a
 * closure from OnModalClose, which makes the modal dismissable again, restores the heights saved
 * at Show, zeroes the message offset and resets the arrow before running the caller's action. The
 * actions dictionary must hold both a Submit entry and a Close entry.
 */
using System.Collections.Generic;
using Utilities;
using View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ValrovanModal : Modal<ValrovanModalData>
{
    [SerializeField]
    private PrefabInstantiator arrowPrefabber;

    [SerializeField]
    private RectTransform topBg;
    [SerializeField]
    private RectTransform bottomBg;
    [SerializeField]
    private RectTransform message;
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private GameObject valrovanImageDefaultEmotion;

    [SerializeField]
    private GameObject valrovanImageOneThumbUp;

    [SerializeField]
    private Text tapAnywhereText;

    [SerializeField]
    private GameObject tapAnIconTextContainer;
    [SerializeField]
    private Text tapAnIconTextLeft;
    [SerializeField]
    private Text tapAnIconTextRight;
    [SerializeField]
    private Image tapAnIconImage;

    private FTUEArrow arrow;

    /// <summary>
    /// Heights read at the start of Show, which RestoreOriginalBackgroundHeights puts back when the
    /// modal closes.
    /// </summary>
    private float originalTopBackgroundHeight;
    private float originalBottomBackgroundHeight;

    public override bool AllowStacking { get { return true; } }
    public override Modal.DismissabilityType Dismissability { get; set; }

    public override void Show(ValrovanModalData obj, Dictionary<ModalAction, UnityAction> actions)
    {
        UnityAction<JButton> temporaryCloseButtonAction;

        Dismissability = Modal.DismissabilityType.NotDismissable;

        arrow = arrowPrefabber.Instantiate<FTUEArrow>();
        arrow.Initialize();

        // store original heights
        originalTopBackgroundHeight = topBg.rect.height;
        originalBottomBackgroundHeight = bottomBg.rect.height;

        // reset valrovan image
        SetValrovanImage(obj.Emotion);
        gameObject.SetActive(true);

        messageText.text = obj.Message.Translate();

        SetTapMessage(obj.TapMessage);
        SetMessageOffset(obj.Dimensions.MessageOffset);
        SetSize(obj.Dimensions.TopBackgroundHeight, obj.Dimensions.BottomBackgroundHeight);

        // Background visibility is applied in the callback given to ShowObjects, not right away.
        ShowObjects(obj.ObjectsToShow, null, delegate {
            topBg.gameObject.SetActive(obj.ShowBackground);
            bottomBg.gameObject.SetActive(obj.ShowBackground);
        });

        // temporary close button action that is set on buttons for as long as this modal is active
        if (obj.CallCloseButtonOriginalActions)
        {
            // With original actions enabled, a taken-over button closes the modal, gets its own
            // action back and then runs it, so the tap still does what the button normally does;
            // the other branch only closes the modal and restores the button.
            temporaryCloseButtonAction = delegate (JButton button) {
                OnModalClose(actions[ModalAction.Submit])();
                button.ResetAction();
                button.InvokeAction();
            };
        }
        else
        {
            temporaryCloseButtonAction = delegate (JButton button) {
                OnModalClose(actions[ModalAction.Submit])();
                button.ResetAction();
            };
        }

        // Both lookups happen now, so a missing Submit or Close key throws here even if the
        // related button is never pressed.
        var submitButtonAction = OnModalClose(actions[ModalAction.Submit]);
        var closeButtonAction = OnModalClose(actions[ModalAction.Close]);

        // is we are supplied with close buttons, give all of them the close action
        if (obj.CloseButtons.IsDefinedAndHasElements())
        {
            foreach (JButton button in obj.CloseButtons)
            {
                if(obj.BeforeCloseAction != null)
                {
                    // BeforeCloseAction receives the close step as a continuation, so the modal
                    // closes only if that callback invokes it.
                    button.SetAction(() => { obj.BeforeCloseAction(() => { temporaryCloseButtonAction(button); }); });
                }
                else
                {
                    button.SetAction(() => { temporaryCloseButtonAction(button); });
                }
            }
        }
        // else the supplied close action and the submit action to the main close buttons
        else
        {
            // With no custom close buttons, the modal's own action button submits and its close
            // button closes.
            ActionButton.SetAction(submitButtonAction);
            
            if(obj.BeforeCloseAction != null)
            {
                CloseButton.SetAction(() => { obj.BeforeCloseAction(closeButtonAction); });
            }
            else
            {
                CloseButton.SetAction(closeButtonAction);
            }

        }

        // The arrow points somewhere only when the arrow data differs from its default value.
        if(obj.ArrowData != default(FTUEArrowData))
        {
            arrow.PointAt(obj.ArrowData);
        }
    }

    public UnityAction OnModalClose(UnityAction action = null)
    {
        return delegate {
            Dismissability = Modal.DismissabilityType.Dismissable;
            RestoreOriginalBackgroundHeights();
            SetMessageOffset(0f);
            arrow.Reset();

            if (action != null)
            {
                action.Invoke();
            }
        };
    }

    private void SetValrovanImage(ValrovanEmotion emotion)
    {
        valrovanImageDefaultEmotion.SetActive(false);
        valrovanImageOneThumbUp.SetActive(false);

        switch (emotion)
        {
            case ValrovanEmotion.OneThumbUp:
                valrovanImageOneThumbUp.SetActive(true);
                break;
            default:
                valrovanImageDefaultEmotion.SetActive(true);
                break;
        }
    }

    private void SetTapMessage(ValrovanModalData.TapMessageData tapMessage)
    {
        // If tapAnywhereText is not null we show the regular message
        // otherwise we show the icon message with the icon sprites and all
        if (tapMessage.TapAnywhereText != null)
        {
            tapAnywhereText.gameObject.SetActive(true);
            tapAnIconTextContainer.gameObject.SetActive(false);

            tapAnywhereText.text = tapMessage.TapAnywhereText.Value.Translate();
        }
        else
        {
            tapAnywhereText.gameObject.SetActive(false);
            tapAnIconTextContainer.gameObject.SetActive(true);

            // Both side texts must have values here; the three-argument TapMessageData constructor
            // sets both.
            tapAnIconTextLeft.text = tapMessage.TapAnIconTextLeft.Value.Translate();
            tapAnIconTextRight.text = tapMessage.TapAnIconTextRight.Value.Translate();
            tapAnIconImage.sprite = tapMessage.TapAnIconImage;
        }
    }

    private void RestoreOriginalBackgroundHeights()
    {
        SetSize(originalTopBackgroundHeight, originalBottomBackgroundHeight);
    }

    private void SetMessageOffset(float offset)
    {
        // Only the anchored y changes; x is kept.
        var vector = message.anchoredPosition;
        message.anchoredPosition = new Vector2(vector.x, offset);
    }

    private void SetSize(float topHeight, float bottomHeight)
    {
        // Skipped only when both heights are negative, as with the -1 presets. For example,
        // FTUEFirstPowerupUse (920, 0) sets the top height to 920 and the bottom height to 0.
        if (topHeight < 0f && bottomHeight < 0f) return;

        topBg.sizeDelta = new Vector2(topBg.sizeDelta.x, topHeight);
        // Width for the bottom background is kept from bottomBg.
        bottomBg.sizeDelta = new Vector2(bottomBg.sizeDelta.x, bottomHeight);
    }
}
