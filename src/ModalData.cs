using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What a common modal (information, confirmation, processing) shows. ModalDataBuilder fills it;
/// anything left unset keeps its default: no text, no emotion (ValrovanEmotion.None), no objects
/// to lift and no FTUE arrow (default(FTUEArrowData)).
/// </summary>
public class ModalData
{
    public Translateable Title { get; set; }

    public Translateable Description { get; set; }

    public Translateable ActionButtonText { get; set; }

    public ValrovanEmotion Emotion { get; set; }

    /// <summary>
    /// An image shown in place of the host, such as a reward. Set by ModalDataBuilder.ValrovanEmotion(Sprite).
    /// </summary>
    public Sprite Image { get; set; }

    /// <summary>
    /// Objects lifted above the modal's backdrop while it is open.
    /// </summary>
    public List<ModalShowableObject> ObjectsToShow { get; set; }

    public FTUEArrowData ArrowData { get; set; }

    /// <summary>
    /// Called by the modal every frame while it is shown; null when nothing needs updating.
    /// </summary>
    public UnityAction CallOnUpdate { get; set; }
}
