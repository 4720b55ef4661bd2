/*
 * Classifies PowerUpBonusType values by name: currency bonuses by two explicit members, and
 * collectible bonuses by the BonusCollectible prefix plus a camelized subject.
 */
using Model;
using System;

/// <summary>
/// Extensions for easily handling logic pertaining to PowerUpBonus behavior.
/// </summary>
public static class PowerUpBonusTypeExtensions
{
    public const string BONUS_COLLECTIBLE_PREFIX = "BonusCollectible";

    public static bool AffectsCurrency(this PowerUpBonusType bonusType)
    {
        return (bonusType == PowerUpBonusType.BonusSoftCurrency) || (bonusType == PowerUpBonusType.BonusHardCurrency);
    }

    public static bool AffectsCollectibles(this PowerUpBonusType bonusType)
    {
        // Any member whose name starts with the prefix counts, so new collectible bonus members
        // need no change here.
        return bonusType.ToString().StartsWith(BONUS_COLLECTIBLE_PREFIX);
    }

    public static bool AffectsCollectibleOfSubject(this PowerUpBonusType bonusType, string subject)
    {
        // The subject gets the same ampersand removal and camelizing as bonus type references, so
        // a match needs both to produce the same name.
        var targetBonusCollectibleType = (BONUS_COLLECTIBLE_PREFIX + subject.Replace("&", string.Empty).Camelize()).ParseEnum<PowerUpBonusType>();
        return bonusType == targetBonusCollectibleType;
    }

    public static Collectible GetAffectedCollectible(this PowerUpBonusType bonusType)
    {
        // Returns the collectible for the first matching reference, or null when none matches.
        foreach (var subject in CollectibleStore.AllReferences())
        {
            if (bonusType.AffectsCollectibleOfSubject(subject))
            {
                return CollectibleStore.Get(subject);
            }
        }

        return null;
    }
}
