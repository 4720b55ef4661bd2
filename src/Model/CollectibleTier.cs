/*
 * Holds the values for one collectible set level: the currency pot capacity and the soft currency
 * conversion bonus. Fields are filled from JSON or by the constructor.
 */
using RaltaRa.LitJson;

namespace Model {
  public class CollectibleTier {
    [JsonAlias("level", false)]
    public readonly int SetLevel;

    [JsonAlias("currency_pot_capacity", false)]
    public readonly int CurrencyPotCapacity;

    [JsonAlias("soft_currency_conversion_bonus", false)]
    public readonly float SoftCurrencyConversionBonus;

    public CollectibleTier() { /* Needed for deserialization */ }
    /// <summary>
    /// The level parameter fills SetLevel, which is read from the JSON key "level".
    /// </summary>
    public CollectibleTier(int level, int potSize, float conversionBonus) {
      this.SetLevel = level;
      this.CurrencyPotCapacity = potSize;
      this.SoftCurrencyConversionBonus = conversionBonus;
    }
  }
}
