/*
 * Fluent builder for ModalData: each setter writes into the one ModalData created in the
 * constructor and returns the builder, and the string overloads wrap text in Translateable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ModalDataBuilder
{
    /// <summary>
    /// Build returns this same instance, so setters called after Build still change the returned
    /// data, and building twice yields one shared object.
    /// </summary>
    private ModalData data;

    public ModalDataBuilder()
    {
        data = new ModalData();
    }

    public ModalDataBuilder Title(string title)
    {
        // The string and Translateable overloads write the same field, so the last call wins.
        data.Title = new Translateable(title);
        return this;
    }

    public ModalDataBuilder Title(Translateable title)
    {
        data.Title = title;
        return this;
    }

    public ModalDataBuilder Description(string description)
    {
        data.Description = new Translateable(description);
        return this;
    }

    public ModalDataBuilder Description(Translateable description)
    {
        data.Description = description;
        return this;
    }

    public ModalDataBuilder ActionButtonText(string actionButtonText)
    {
        data.ActionButtonText = new Translateable(actionButtonText);
        return this;
    }

    public ModalDataBuilder ActionButtonText(Translateable actionButtonText)
    {
        data.ActionButtonText = actionButtonText;
        return this;
    }

    public ModalDataBuilder ObjectsToShow(List<GameObject> objectsToShow)
    {
        // Each GameObject is wrapped with the single-argument ModalShowableObject constructor.
        data.ObjectsToShow = objectsToShow.Map(o => new ModalShowableObject(o));
        return this;
    }

    public ModalDataBuilder ObjectsToShow(List<ModalShowableObject> objectsToShow)
    {
        data.ObjectsToShow = objectsToShow;
        return this;
    }

    public ModalDataBuilder ValrovanEmotion(ValrovanEmotion emotion)
    {
        data.Emotion = emotion;
        return this;
    }

    //there are some modals where we just want to show an image on the valrovan image, such as
    //the reward modal
    public ModalDataBuilder ValrovanEmotion(Sprite image)
    {
        // This overload sets Image and leaves Emotion untouched, so both can be set on one
        // ModalData.
        data.Image = image;
        return this;
    }


    public ModalDataBuilder CallOnUpdate(UnityAction callOnUpdate)
    {
        data.CallOnUpdate = callOnUpdate;
        return this;
    }

    public ModalDataBuilder ArrowData(FTUEArrowData arrowData)
    {
        data.ArrowData = arrowData;
        return this;
    }


    /// <summary>
    /// Fields that were never set keep ModalData's defaults.
    /// </summary>
    public ModalData Build()
    {
        return data;
    }
}
