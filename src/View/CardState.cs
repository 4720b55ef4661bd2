namespace View
{
    /// <summary>
    /// Slots of the vertical stage carousel, top to bottom. CardStateHelper moves a card one slot
    /// up or down. Serialized by the card, so the order is kept.
    /// </summary>
    public enum CardState
    {
        OffscreenAbove,
        Above,
        Middle,
        Below,
        OffscreenBelow
    }
}
