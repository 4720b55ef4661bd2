/*
 * Defines named guide-step layouts as immutable triples of top height, bottom height and message
 * offset. Equality between them tolerates float rounding.
 */
using UnityEngine;

/// <summary>
/// Layout for one guide step. -1 heights leave the saved heights unchanged (see
/// ValrovanModal.SetSize); MessageOffset is the message's anchored y.
/// </summary>
public struct ValrovanModalDimension
{
    /// <summary>
    /// Default changes neither height and leaves the message at y 0, the same offset that
    /// OnModalClose sets.
    /// </summary>
    public static readonly ValrovanModalDimension Default = new ValrovanModalDimension(-1f, -1f, 0f);
    public static readonly ValrovanModalDimension FTUEEquipCollectibleEquip = new ValrovanModalDimension(-1f, -1f, -415f);
    public static readonly ValrovanModalDimension FTUEDailyDouble = new ValrovanModalDimension(528f, 364f, 312f);
    public static readonly ValrovanModalDimension FTUEFirstPowerupUse = new ValrovanModalDimension(920f, 0f, 0f);
    public static readonly ValrovanModalDimension FTUEFirstClueChosen = new ValrovanModalDimension(-1f, -1f, 380f);
    public static readonly ValrovanModalDimension FTUEFirstCollectibleMerge = new ValrovanModalDimension(-1f, -1f, 60f);

    public readonly float TopBackgroundHeight;
    public readonly float BottomBackgroundHeight;
    public readonly float MessageOffset;

    public ValrovanModalDimension(float topBackgroundHeight, float bottomBackgroundHeight, float messageOffset = 0f)
    {
        MessageOffset = messageOffset;
        TopBackgroundHeight = topBackgroundHeight;
        BottomBackgroundHeight = bottomBackgroundHeight;
    }

    /// <summary>
    /// Both operators defer to Equals, which boxes the right operand and compares each field with
    /// Mathf.Approximately.
    /// </summary>
    public static bool operator ==(ValrovanModalDimension d1, ValrovanModalDimension d2)
    {
        return d1.Equals(d2);
    }

    public static bool operator !=(ValrovanModalDimension d1, ValrovanModalDimension d2)
    {
        return !d1.Equals(d2);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is ValrovanModalDimension))
        {
            return false;
        }

        ValrovanModalDimension d = (ValrovanModalDimension)obj;
        return Mathf.Approximately(TopBackgroundHeight, d.TopBackgroundHeight) &&
            Mathf.Approximately(BottomBackgroundHeight, d.BottomBackgroundHeight) &&
            Mathf.Approximately(MessageOffset, d.MessageOffset);
    }

    public override int GetHashCode()
    {
        // The hash is the top height truncated toward zero: 920.6 gives 920, and every preset with
        // a -1 top gives -1. Those presets share a bucket while Equals still tells them apart.
        return (int)TopBackgroundHeight;
    }
}
