/*
 * Describes a collectible item loaded from JSON. Its abilities, name and description are looked up
 * on demand from CollectibleAbilityStore and TranslationStore, using its reference.
 */
using System.Collections.Generic;
using Model;
using RaltaRa.LitJson;
using System;

namespace Model {
  public class Collectible {
    [JsonAlias("reference", false)]
    public readonly string Reference;

    [JsonAlias("duration", false)]
    public readonly int Duration;

    [JsonAlias("max_uses", false)]
    public readonly int MaxUses;

    /// <summary>
    /// The initializer also runs for the parameterless constructor, so AwardAmount stays 1 unless
    /// the JSON supplies another value.
    /// </summary>
    [JsonAlias("award_amount", false)]
    public readonly int AwardAmount = 1;

    public Collectible() { /* Needed for deserialization */ }
    public Collectible(string reference, int awardAmount) {
      this.Reference = reference;
      this.AwardAmount = awardAmount;
    }

    public List<CollectibleAbility> Abilities {
      // Fetched from the store on each access, not cached, so every call reflects the store's
      // current data.
      get { return CollectibleAbilityStore.AbilitiesFor(this.Reference); }
    }

    public string Name {
      get { return TranslationStore.GetTranslation(this.LangKey); }
    }

    public string Description {
      get { return TranslationStore.GetTranslation(this.DescriptionLangKey); }
    }

    public string LangKey {
      get { return "collectible." + this.Reference; }
    }

    public string DescriptionLangKey {
      get { return "collectible.description." + this.Reference; }
    }

    public bool HasAbility(AbilityType type) {
      // A null ability list is treated as empty, so a collectible with no abilities returns false
      // here instead of throwing.
      foreach( var ability in Abilities ?? new List<CollectibleAbility>()) {
        if (ability.Type == type) return true;
      }
      return false;
    }

    public List<CollectibleAbility> AbilitiesFor(AbilityType abilityType) {
      return CollectibleAbilityStore.AbilitiesFor(Reference, abilityType);
    }

    public CollectibleAbility AbilityFor(AbilityType abilityType, string abilityValue) {
      return CollectibleAbilityStore.AbilityFor(Reference, abilityType, abilityValue);
    }
  }
}
