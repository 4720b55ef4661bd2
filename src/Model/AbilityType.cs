namespace Model
{
    /// <summary>
    /// Kinds of collectible ability. Each name is the camel-cased ability_reference of the
    /// reference data ("subject_reveal" is SubjectReveal); a reference with no matching name is
    /// Unsupported, which is also the default.
    /// </summary>
    public enum AbilityType
    {
        Unsupported,
        CollectibleMultiplier,
        SubjectReveal,
        // Named in CollectibleAbility's own example ("point_doubler").
        PointDoubler
    }
}
