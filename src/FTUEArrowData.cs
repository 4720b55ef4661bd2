/*
 * Describes where a tutorial arrow points: a RectTransform target and a rotation, with preset
 * rotation values for particular tutorial steps and None as the empty value. Equality compares the
 * target and approximately compares the rotation, except that any two values without a target
 * compare equal.
 */
using UnityEngine;

public struct FTUEArrowData
{
    /// <summary>
    /// No initializer, so this rotation is 0.
    /// </summary>
    public static readonly float FTUEFirstPowerUp;
    public static readonly float FTUEEquipCollectibleSelect = -45f;
    public static readonly float FTUEEquipCollectibleEquip = -90f;
    public static readonly float FTUEEquipCollectibleInfo = -225f;
    public static readonly float FTUEMergeCollectible = -200f;
    public static readonly float FTUECollectibleFirstCompleteSet = -60f;
    public static readonly float FTUEMoneyPotFirstClaim = 50f;
    public static readonly float StageLocked = 190f;
    /// <summary>
    /// The default value: a null target and a rotation of 0.
    /// </summary>
    public static readonly FTUEArrowData None = new FTUEArrowData();

    public readonly RectTransform ThingToPointAt;
    public readonly float Rotation;

    public FTUEArrowData(Transform thingToPointAt, float rotation)
    {
        // A target that isn't a RectTransform is stored as null, so the value then compares equal
        // to None.
        ThingToPointAt = thingToPointAt as RectTransform;
        Rotation = rotation;
    }

    #region Overrides

    public static bool operator ==(FTUEArrowData d1, FTUEArrowData d2)
    {
        return d1.Equals(d2);
    }

    public static bool operator !=(FTUEArrowData d1, FTUEArrowData d2)
    {
        return !d1.Equals(d2);
    }

    public override bool Equals(object obj)
    {
        if (!(obj is FTUEArrowData))
        {
            return false;
        }

        var other = (FTUEArrowData)obj;
        // Rotation is ignored when there is no target: new FTUEArrowData(null, 45f) == None is
        // true.
        if (ThingToPointAt == null)
        {
            return (other.ThingToPointAt == null);
        }

        return ThingToPointAt.Equals(other.ThingToPointAt) && Mathf.Approximately(Rotation, other.Rotation);
    }

    public override int GetHashCode()
    {
        // Truncates the rotation, so -45.7 hashes to -45 and 50.2 hashes to 50.
        return (int)Rotation;
    }
    #endregion
}
