/*
 * Describes one player level loaded from JSON: its number, the cumulative experience it needs and
 * the currencies granted on reaching it.
 */
using System;
using Newtonsoft.Json;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// Represents a level a player can attain through experience.
    /// </summary>
    public class PlayerLevel : IComparable
    {
        [JsonAlias("number", false)]
        public readonly int Level;

        [JsonAlias("cumulative_xp", false)]
        public readonly long CumulativeXp;

        [JsonAlias("soft_currency_reward", false)]
        public readonly int SoftCurrencyReward;

        [JsonAlias("hard_currency_reward", false)]
        public readonly int HardCurrencyReward;

        public PlayerLevel() : base() { }

        public int CompareTo(object obj)
        {
            // Orders levels by Level number alone; obj must be a non-null PlayerLevel for the cast
            // and member access to succeed.
            PlayerLevel other = (PlayerLevel)obj;
            return Level.CompareTo(other.Level);
        }
    }
}
