/*
 * Describes a bonus granted by power-ups, either read from reference data or built directly. Its
 * string references are parsed into PowerUpType and PowerUpBonusType as they are set. The parsed
 * BonusType then decides which getter returns a non-zero amount and how the amount is formatted.
 * Only soft currency bonuses scale with the caller's reward multiplier; every other type uses the
 * raw value.
 */
using System;
using RaltaRa.LitJson;

namespace Model
{
    public class PowerUpBonus
    {
        [JsonAlias("powerup_reference", false)]
        public string PowerUpReference
        {
            get { return powerUpReference; }
            set
            {
                powerUpReference = value;
                PowerUpType = value.Camelize().ParseEnum<PowerUpType>();
            }
        }

        [JsonAlias("num_of_a_kind", false)]
        public int NumOfAKind { get; private set; }

        [JsonAlias("bonus_type", false)]
        public string BonusTypeReference
        {
            get { return bonusTypeReference; }
            set
            {
                bonusTypeReference = value;
                // Ampersands are removed before camelizing and parsing. PowerUpBonusTypeExtensions
                // applies the same steps to collectible subjects, so both produce matching enum
                // names.
                BonusType = value.Replace("&", string.Empty).Camelize().ParseEnum<PowerUpBonusType>();
            }
        }

        [JsonAlias("bonus_value", false)]
        public float RawBonusValue { get; private set; }

        [JsonAlias("bonus_chance", false)]
        public float BonusChance { get; private set; }

        [JsonIgnore]
        public PowerUpType PowerUpType { get; private set; }

        [JsonIgnore]
        public PowerUpBonusType BonusType { get; private set; }

        private string powerUpReference;
        private string bonusTypeReference;

        public PowerUpBonus() { }

        /// <summary>
        /// Builds a bonus tied to no power-up: an empty power-up reference, NumOfAKind left at 0
        /// and a bonus chance of 1.
        /// </summary>
        public PowerUpBonus(string bonusTypeReference, float rawBonusValue) : this()
        {
            this.PowerUpReference = string.Empty;
            this.BonusTypeReference = bonusTypeReference;
            this.RawBonusValue = rawBonusValue;
            this.BonusChance = 1.0f;
        }

        public PowerUpBonus(
            string powerUpReference,
            int numOfAKind,
            string bonusTypeReference,
            float rawBonusValue,
            float bonusChance) : this()
        {
            this.PowerUpReference = powerUpReference;
            this.NumOfAKind = numOfAKind;
            this.BonusTypeReference = bonusTypeReference;
            this.RawBonusValue = rawBonusValue;
            this.BonusChance = bonusChance;
        }

        /// <summary>
        /// The translation key uses the raw bonus type reference, not the parsed enum, so it keeps
        /// the reference's original spelling.
        /// </summary>
        public Translateable GetDescription(float rewardMultiplier)
        {
            return new Translateable(
                BonusTypeReference + ".powerup_bonus_description",
                GetFormattedBonusAmount(rewardMultiplier)
            );
        }

        public string GetFormattedBonusAmount(float rewardMultiplier)
        {
            // Currency bonuses are shown as cash with a leading plus, and collectible bonuses as a
            // percentage with a leading plus. Any other type yields null, so callers get no text
            // for it.
            if (BonusType.AffectsCurrency())
            {
                return TextFormatter.LeadingPlus(TextFormatter.Cash(
                    (long)GetScaledBonusValue(rewardMultiplier),
                    1
                ));
            }
            else if (BonusType.AffectsCollectibles())
            {
                return TextFormatter.LeadingPlus(TextFormatter.Percent(
                    GetScaledBonusValue(rewardMultiplier),
                    true
                ));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the amount of bonus to assert on a Soft Currency earning.
        /// </summary>
        public long GetBonusSoftCurrencyAmount(float rewardMultiplier)
        {
            if (BonusType != PowerUpBonusType.BonusSoftCurrency) {
                return 0;
            }
            // The cast truncates: a raw value of 15 with multiplier 1.5 gives 22.5, returned as
            // 22.
            return (long)GetScaledBonusValue(rewardMultiplier);
        }

        /// <summary>
        /// Returns the amount of bonus to assert on a Hard Currency earning.
        /// </summary>
        public long GetBonusHardCurrencyAmount(float rewardMultiplier)
        {
            if (BonusType != PowerUpBonusType.BonusHardCurrency) {
                return 0;
            }
            return (long)GetScaledBonusValue(rewardMultiplier);
        }

        /// <summary>
        /// Returns the magnitude of bonus to assert on a given collectible.
        /// </summary>
        public float GetBonusCollectibleMultiplier(float rewardMultiplier, string subject)
        {
            // Only the collectible bonus type built from this subject matches; any other bonus
            // type, including the currency ones, returns 0.
            if (!BonusType.AffectsCollectibleOfSubject(subject)) {
                return 0f;
            }
            return GetScaledBonusValue(rewardMultiplier);
        }

        private float GetScaledBonusValue(float rewardMultiplier)
        {
            // Example: a raw soft currency bonus of 50 with multiplier 2 yields 100, while a hard
            // currency bonus of 50 stays 50 at any multiplier.
            if (BonusType == PowerUpBonusType.BonusSoftCurrency)
            {
                return RawBonusValue * rewardMultiplier;
            }
            else
            {
                return RawBonusValue;
            }
        }
    }
}
