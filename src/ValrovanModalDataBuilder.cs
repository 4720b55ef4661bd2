/*
 * Fills one ValrovanModalData through chained setters; each setter writes a single property and
 * returns the builder. Properties that are never set keep the data class's constructor defaults.
 */
using System.Collections.Generic;
using Utilities;
using View;
using UnityEngine;
using UnityEngine.Events;

// Provides an easy to use data builder to create Valrovan modal data
// Use the modal utilities class to help with creating default valrovan datas
public class ValrovanModalDataBuilder
{
    /// <summary>
    /// Created once per builder. Build returns this same instance, not a copy, so setters called
    /// after Build, or a second Build, change the object already handed out.
    /// </summary>
    private ValrovanModalData data;

    public ValrovanModalDataBuilder()
    {
        data = new ValrovanModalData();
    }

    public ValrovanModalDataBuilder Message(Translateable message)
    {
        data.Message = message;
        return this;
    }

    public ValrovanModalDataBuilder Dimensions(ValrovanModalDimension dimensions)
    {
        data.Dimensions = dimensions;
        return this;
    }

    public ValrovanModalDataBuilder ObjectsToShow(List<GameObject> objectsToShow)
    {
        // The GameObjects are wrapped by ConvertToModalShowableObjects with true, which replaces
        // any list set earlier.
        data.ObjectsToShow = objectsToShow.ConvertToModalShowableObjects(true);
        return this;
    }

    public ValrovanModalDataBuilder ObjectsToShow(List<ModalShowableObject> objectsToShow)
    {
        data.ObjectsToShow = objectsToShow;
        return this;
    }

    public ValrovanModalDataBuilder ArrowData(FTUEArrowData arrowData)
    {
        data.ArrowData = arrowData;
        return this;
    }

    public ValrovanModalDataBuilder CloseButtons(List<JButton> closeButtons)
    {
        data.CloseButtons = closeButtons;
        return this;
    }

    public ValrovanModalDataBuilder BeforeCloseAction(UnityAction<UnityAction> action)
    {
        data.BeforeCloseAction = action;
        return this;
    }

    /// <summary>
    /// Calling this with no argument turns original-action forwarding on, which is already the
    /// default.
    /// </summary>
    public ValrovanModalDataBuilder CallCloseButtonOriginalActions(bool call = true)
    {
        data.CallCloseButtonOriginalActions = call;
        return this;
    }

    public ValrovanModalDataBuilder ShowBackground(bool showBackround)
    {
        data.ShowBackground = showBackround;
        return this;
    }

    public ValrovanModalDataBuilder TapMessage(ValrovanModalData.TapMessageData tapMessage)
    {
        data.TapMessage = tapMessage;
        return this;
    }

    public ValrovanModalDataBuilder ValrovanEmotion(ValrovanEmotion emotion)
    {
        data.Emotion = emotion;
        return this;
    }

    public ValrovanModalData Build()
    {
        return data;
    }
}
