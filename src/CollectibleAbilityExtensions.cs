/*
 * Builds the icon sprite and the localized description for a collectible ability. In both, the
 * ability type decides the asset name or the translation arguments.
 */
using Model;
using UnityEngine;
using System;

public static class CollectibleAbilityExtensions {
    public static Sprite Icon(this CollectibleAbility ability) {
        string fileName = AssetReferenceForCollectibleAbility(ability);

        return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Collectibles", "Abilities", fileName));
    }

    public static string Description(this CollectibleAbility ability, int level, Color colour) {
        // Level is 1-based: level 1 reads Levels[0], and level 0 or a level past the end throws.
        var formattedValue = ability.Levels[level - 1].ToString();
        switch (ability.Type) {
            // Multiplier descriptions take two arguments: the plain level value, then the coloured
            // collectible name.
            case AbilityType.CollectibleMultiplier:
                var collectibleName = ability.Collectible.Name;
                return TranslationStore.GetTranslation(ability.DescriptionLangKey, formattedValue, TextFormatter.Colour(collectibleName, colour));
            case AbilityType.SubjectReveal:
                // Subject reveals show the capitalized ability value in place of the level value.
                formattedValue = ability.AbilityValue.Capitalize();
                break;
        }
        return TranslationStore.GetTranslation(ability.DescriptionLangKey, TextFormatter.Colour(formattedValue, colour));
    }

    static string AssetReferenceForCollectibleAbility(CollectibleAbility ability) {
        switch (ability.Type) {
            case AbilityType.CollectibleMultiplier:
                // Multiplier icons are chosen by the first level value, truncated and clamped to
                // 2..4; for example, a first level of 5 gives reference_4, and 1 or 1.9 gives
                // reference_2.
                var level = Mathf.Clamp((int)ability.Levels[0], 2, 4);
                return string.Format("{0}_{1}", ability.AbilityReference, level);

        }
        return ability.AbilityReference;
    }
}
