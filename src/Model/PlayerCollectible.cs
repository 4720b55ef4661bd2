/*
 * Holds the player's stock of one collectible at one level, stored as a SQLite row and mapped from
 * backend JSON. Reference and Level identify the record: equality, hashing and ReferenceWithLevel
 * use only these two, while Quantity is the count that changes. Grant and Consume change Quantity
 * and write the model straight to PlayerCollectibleStore. Upgrade turns whole batches at this
 * level into the next level's record in one transaction, after the same check that CanBeUpgraded
 * makes.
 */
using System.Collections.Generic;
using RaltaRa.LitJson;

namespace Model
{
    [SQLiteTableName("player_collectibles")]
    public class PlayerCollectible : RemoteData
    {
        public PlayerCollectible() { }

        public PlayerCollectible(string reference, int level = 1, int quantity = 0)
        {
            Reference = reference;
            Level = level;
            Quantity = quantity;
        }

        [JsonIgnore]
        public string ReferenceWithLevel { get { return Reference + "_" + Level; } }

        [SQLiteColumnName("collectible_reference")]
        [JsonAlias("collectible_reference")]
        public string Reference { get; private set; }

        [SQLiteColumnName("level")]
        [JsonAlias("level")]
        public int Level { get; private set; }

        [JsonAlias("quantity")]
        [SQLiteColumnName("quantity")]
        public int Quantity { get; private set; }

        [JsonIgnore]
        public Collectible Collectible { get { return CollectibleStore.Get(Reference); } }

        [JsonIgnore]
        public List<CollectibleAbility> Abilities { get { return CollectibleAbilityStore.AbilitiesFor(Reference, Level); } }

        [JsonIgnore]
        public bool CanBeUpgraded
        {
            get
            {
                int maxLevel = PlayerCollectibleStore.MaxLevel;
                int collectiblesNeededForNextLevel = SettingsStore.GetInt("collectibles_for_upgrade");

                // Needs at least the configured "collectibles_for_upgrade" count in hand, and a
                // level below PlayerCollectibleStore.MaxLevel.
                if (Quantity < collectiblesNeededForNextLevel || Level >= maxLevel)
                    return false;

                return true;
            }
        }

        public static bool operator ==(PlayerCollectible p1, PlayerCollectible p2)
        {
            if (ReferenceEquals(p1, null))
                return ReferenceEquals(p2, null);

            return p1.Equals(p2);
        }

        public static bool operator != (PlayerCollectible p1, PlayerCollectible p2)
        {
            return !(p1 == p2);
        }

        public override bool Equals(object obj)
        {
            var other = (PlayerCollectible)obj;

            if (ReferenceEquals(other, null) || ReferenceEquals(this, null))
                return false;

            if (other.Reference != Reference)
                return false;

            // Quantity is not compared, so two records with the same reference and level are equal
            // even when their counts differ.
            if (other.Level != Level)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return ReferenceWithLevel.GetHashCode();
        }

        /// <summary>
        /// Grant a number of this collectible to the player.
        /// </summary>
        /// <param name="amount">Amount.</param>
        public void Grant(int amount)
        {
            // Negative amounts are accepted and come from Consume; each call writes the model at
            // once.
            Quantity += amount;
            PlayerCollectibleStore.Write(this);
        }

        /// <summary>
        /// Consume a number of this collectible.
        /// </summary>
        /// <returns><c>true</c>, if the collectibles were consumed, <c>false</c> otherwise.</returns>
        /// <param name="amount">Amount to consume</param>
        public bool Consume(int amount)
        {
            // Never goes below zero: consuming 5 from 3 returns false and changes nothing.
            if (Quantity < amount)
                return false;

            Grant(-amount);

            return true;
        }

        public struct CollectibleUpgradeResult
        {
            public readonly PlayerCollectible OriginalCollectible;
            public readonly int AmountConsumed;
            public readonly int NewLevel;
            public readonly int AmountGranted;
            /// <summary>
            /// A default result has no OriginalCollectible, which is how a refused upgrade reports
            /// failure.
            /// </summary>
            public bool Success { get { return OriginalCollectible != null; } }

            public CollectibleUpgradeResult(PlayerCollectible original = null, int consumed = 0, int newLevel = 0, int granted = 0)
            {
                OriginalCollectible = original;
                AmountConsumed = consumed;
                NewLevel = newLevel;
                AmountGranted = granted;
            }
        }
        /// <summary>
        /// Upgrade this collectible if possible
        /// Consumes all collectibles needed to generate a new collectible, so the "amount granted" can be > 1
        /// </summary>
        public CollectibleUpgradeResult Upgrade()
        {
            // how many to consume for next level of this collectible
            int maxLevel = PlayerCollectibleStore.MaxLevel;
            int collectiblesNeededForNextLevel = SettingsStore.GetInt("collectibles_for_upgrade");

            // On failure an empty result is returned and nothing is written.
            if (Quantity < collectiblesNeededForNextLevel || Level >= maxLevel)
                return new CollectibleUpgradeResult();

            int nextLevel = Level + 1;
            PlayerCollectible nextLevelCollectible = PlayerCollectibleStore.Get(Reference, nextLevel);

            // upgrade as many times as we can
            int amountOfNextLevelToGrant = Quantity / collectiblesNeededForNextLevel;
            // Example: with 3 needed and a Quantity of 7, 7 / 3 = 2 are granted and 6 consumed,
            // leaving 1 at this level.
            int amountOfCurrentLevelToConsume = collectiblesNeededForNextLevel * amountOfNextLevelToGrant;

            using (var transaction = new Transaction())
            {
                // Consuming here and granting at the next level are committed together, so counts
                // move between levels as one step.
                Consume(amountOfCurrentLevelToConsume);
                nextLevelCollectible.Grant(amountOfNextLevelToGrant);
                transaction.Commit();
            }

            // Returns this instance as the original, and its Quantity has already been reduced.
            return new CollectibleUpgradeResult(this, amountOfCurrentLevelToConsume, nextLevel, amountOfNextLevelToGrant);
        }

        public bool HasAbility(AbilityType type, string abilityValue)
        {
            // Matches on both the type and the exact value string; the overload below checks the
            // type only.
            foreach (var ability in Abilities)
            {
                if (ability.Type == type && ability.AbilityValue == abilityValue)
                    return true;
            }
            return false;
        }

        public bool HasAbility(AbilityType type)
        {
            foreach (var ability in Abilities)
            {
                if (ability.Type == type)
                    return true;
            }
            return false;
        }

        public override string ToString()
        {
            return Reference;
        }
    }
}
