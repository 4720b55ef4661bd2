/*
 * Describes one grant of a collectible: its subject, level, quantity, source and any power-up
 * used.
 */
using Model;

namespace Game
{
    public struct CollectibleReward
    {
        public readonly string Subject;
        public readonly int Level;
        public readonly int Quantity;
        public readonly CollectibleGrantSource Source;
        public readonly Model.PlayerCollectible PlayerCollectible;
        public readonly PowerUpType PowerUpUsed;

        public CollectibleReward(string subject, int level, int quantity, CollectibleGrantSource source, PowerUpType powerUpUsed = PowerUpType.None)
        {
            Subject = subject;
            Level = level;
            Quantity = quantity;
            Source = source;
            PowerUpUsed = powerUpUsed;
            // Looked up once from the store at construction; CollectibleRewardsTable groups
            // rewards by this value.
            PlayerCollectible = PlayerCollectibleStore.Get(Subject, Level);
        }
    }
}
