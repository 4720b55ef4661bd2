/*
 * Holds the player's quantity of one item, keyed by item reference and saved through
 * PlayerItemStore. Grant writes every change, and Consume spends only when the balance covers the
 * amount.
 */
using RaltaRa.LitJson;

namespace Model
{
    [SQLiteTableName("player_items")]
    public class PlayerItem : RemoteData
    {
        [JsonAlias("item_reference", false)]
        [SQLiteColumnName("reference")]
        public string ItemReference { get; private set; }

        [JsonAlias("quantity", false)]
        [SQLiteColumnName("quantity")]
        public long Quantity { get; set; }

        public PlayerItem() : base() { }

        public PlayerItem(string reference, int quantity) : this()
        {
            ItemReference = reference;
            Quantity = quantity;
            SetGuid();
        }

        [JsonIgnore]
        public Item Item
        {
            get { return ItemStore.Get(ItemReference); }
        }

        [JsonIgnore]
        public bool Owned
        {
            get { return Quantity > 0; }
        }

        [JsonIgnore]
        public bool Unowned
        {
            get { return Quantity <= 0; }
        }

        public void Grant(long amount)
        {
            Quantity += amount;
            PlayerItemStore.Write(this);
        }

        public bool Consume(long amount)
        {
            // If the balance is too low, it returns false and leaves Quantity and the store
            // unchanged; otherwise the spend is a negative Grant, so it is written the same way.
            if (Quantity < amount)
            {
                return false;
            }
            else
            {
                Grant(-amount);
                return true;
            }
        }
    }
}
