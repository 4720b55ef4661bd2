/*
 * Holds the per-step settings that ValrovanModal.Show reads. The constructor's defaults give a
 * layout that changes no heights, a tap-to-dismiss hint, the Accuse emotion, a visible background
 * and close buttons that run their original actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Class containing data that needs to be supplied to show a Valrovan modal
// Provides default values if needed
public class ValrovanModalData
{
    /// <summary>
    /// Each constructor fills one form and nulls the other: either a single tap-anywhere text, or
    /// left and right texts around an icon. SetTapMessage picks the form by whether TapAnywhereText
    /// has a value.
    /// </summary>
    public struct TapMessageData
    {
        public readonly Translateable? TapAnywhereText;

        public readonly Translateable? TapAnIconTextLeft;
        public readonly Translateable? TapAnIconTextRight;
        public readonly Sprite TapAnIconImage;

        public TapMessageData(Translateable tapAnywhereText)
        {
            TapAnywhereText = tapAnywhereText;

            TapAnIconTextLeft = null;
            TapAnIconTextRight = null;
            TapAnIconImage = null;
        }

        public TapMessageData(Translateable tapAnIconTextLeft, Translateable tapAnIconTextRight, Sprite tapAnIconImage)
        {
            TapAnywhereText = null;

            TapAnIconTextLeft = tapAnIconTextLeft;
            TapAnIconTextRight = tapAnIconTextRight;
            TapAnIconImage = tapAnIconImage;
        }
    }

    public Translateable Message { get; set; }

    public List<ModalShowableObject> ObjectsToShow { get; set; }

    public ValrovanModalDimension Dimensions { get; set; }

    public List<JButton> CloseButtons { get; set; }

    /// <summary>
    /// Receives the close step as its argument and decides when, or whether, to run it.
    /// </summary>
    public UnityAction<UnityAction> BeforeCloseAction { get; set; }

    public bool ShowBackground { get; set; }

    /// <summary>
    /// Left at its default value, the modal draws no arrow.
    /// </summary>
    public FTUEArrowData ArrowData { get; set; }

    public bool CallCloseButtonOriginalActions { get; set; }

    public ValrovanEmotion Emotion { get; set; }

    public TapMessageData TapMessage { get; set; }

    public ValrovanModalData()
    {
        Dimensions = ValrovanModalDimension.Default;
        TapMessage = new TapMessageData(new Translateable("ftue.tap_to_dismiss"));
        ObjectsToShow = null; 
        CloseButtons = null;
        Emotion = ValrovanEmotion.Accuse;
        ShowBackground = true;
        BeforeCloseAction = null;
        CallCloseButtonOriginalActions = true;
    }
}
