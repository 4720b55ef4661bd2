/*
 * Describes one ability a collectible grants, with per-level effect values. Its AbilityType is
 * derived whenever AbilityReference is set, whether by deserialization or directly.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
  public class CollectibleAbility {
    [JsonAlias("collectible_reference", false)]
    public readonly string CollectibleReference;

    [JsonAlias("ability_value", false)]
    public readonly string AbilityValue;

    [JsonAlias("levels", false)]
    public readonly float[] Levels;

    /// <summary>
    /// Backing field for AbilityReference; it is kept separate so the setter can also update Type.
    /// </summary>
    private string abilityReference;

    public AbilityType Type {
      get; private set;
    }

    public CollectibleAbility() { /* Needed for deserialization */ }
    /// <summary>
    /// A single effect value becomes a one-level Levels array.
    /// </summary>
    public CollectibleAbility(string collectibleReference, AbilityType type, string abilityValue, float abilityEffect) {
      this.CollectibleReference = collectibleReference;
      this.Type = type;
      this.AbilityValue = abilityValue;
      this.Levels = new [] { abilityEffect };
    }

    [JsonIgnore]
    public Collectible Collectible {
      get { return CollectibleStore.Get(CollectibleReference); }
    }

    [JsonAlias("ability_reference", false)]
    public string AbilityReference {
      get {
        return this.abilityReference;
      }

      set {
        this.abilityReference = value;
        try {
          // The reference is camelized and parsed as an AbilityType name. A name that matches no
          // member makes Enum.Parse throw, and Type falls back to Unsupported.
          this.Type = (AbilityType)Enum.Parse(typeof(AbilityType), this.abilityReference.Camelize());
        } catch (ArgumentException) {
          this.Type = AbilityType.Unsupported;
        }
      }
    }

    [JsonIgnore]
    public string NameLangKey {
      get { return string.Format("collectible_ability.name.{0}", AbilityReference); }
    }

    [JsonIgnore]
    public string DescriptionLangKey {
      get { return string.Format("collectible_ability.description.{0}", AbilityReference); }
    }

    [JsonIgnore]
    public string FirstLevelValueAsIntegerString {
      // The cast truncates toward zero, so 2.7 shows as "2". Levels must hold at least one entry.
      get { return ((int)Levels[0]).ToString(); }
    }

    [JsonIgnore]
    public string FirstLevelValueAsPercentage {
      get { return TextFormatter.Percent(Levels[0], true); }
    }

    public string Name() { return TranslationStore.GetTranslation(this.NameLangKey); }

    public bool MultipliesCollectible(string subject) {
      // A value of "all" multiplies every collectible, not only the one named by subject.
      return (Type == AbilityType.CollectibleMultiplier && (AbilityValue == subject || AbilityValue == "all"));
    }
  }
}
