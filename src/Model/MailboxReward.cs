/*
 * Describes one reward carried in a mail payload and applies it to the player's stores.
 */
using RaltaRa.LitJson;
using UnityEngine;

namespace Model
{
    public class MailboxReward
    {
        [JsonAlias("quantity")] public readonly int Quantity;
        [JsonAlias("reward_type")] public readonly string RewardType;
        [JsonAlias("reference")] public readonly string Reference;
        [JsonAlias("object_model")] public readonly JsonData ObjectModel;

        public MailboxReward() { }

        public MailboxReward(string itemReference, string rewardType, int quantity, JsonData objectModel = null)
        {
            Reference = itemReference;
            RewardType = rewardType;
            Quantity = quantity;
            ObjectModel = objectModel;
        }

        public void Grant()
        {
            // Only the "Item" and "Collectible" reward types do anything; any other value is
            // ignored.
            switch (RewardType)
            {
                case "Item":
                    PlayerItemStore.Grant(Reference, Quantity);
                    break;
                case "Collectible":
                    // Collectibles are looked up by reference plus the "level" field of
                    // ObjectModel, so ObjectModel must carry that field; if the store returns
                    // null, nothing is granted.
                    var collectible = PlayerCollectibleStore.Get(Reference, (int)ObjectModel["level"].GetNatural());
                    if (collectible != null)
                        collectible.Grant(Quantity);
                    break;
            }
        }
    }
}
