/*
 * Looks up an ability type's translated name and description using keys built from the enum name
 * after it is passed through Underscore.
 */
namespace Model
{
public static class AbilityTypeExtensions {
  public static string Name(this AbilityType type) {
    return TranslationStore.GetTranslation("collectible_abilities." + type.ToString().Underscore() + ".name");
  }

  public static string Description(this AbilityType type) {
    return TranslationStore.GetTranslation("collectible_abilities." + type.ToString().Underscore() + ".description");
  }
}
}
