/*
 * Describes one item quantity granted by a purchase, with the purchase linked by reference. Grant
 * adds Quantity, including any bonus, to the player's item through PlayerItemStore.
 */
using Newtonsoft.Json;
using System;
using RaltaRa.LitJson;

namespace Model
{
    public class PurchaseOutput : IComparable<PurchaseOutput>
    {
        [JsonAlias("item_reference", false)]
        public readonly string ItemReference;

        [JsonAlias("item_quantity", false)]
        public readonly int RawQuantity;

        [JsonAlias("purchase_reference", false)]
        public readonly string PurchaseReference;

        public PurchaseOutput() : base() { }

        public PurchaseOutput(
            string purchaseReference,
            string itemReference,
            int quantity) : this()
        {
            PurchaseReference = purchaseReference;
            ItemReference = itemReference;
            RawQuantity = quantity;
        }

        public int Quantity
        {
            get {
                int quantityWithBonus = RawQuantity;
                if (ItemReference == "soft_currency")
                {
                    // Only soft currency gets the conversion bonus, and the cast truncates it:
                    // 1000 with a 0.25 bonus gives 1250, and 333 with 0.15 gives 382.
                    quantityWithBonus += (int)(quantityWithBonus * PurchaseStore.CurrencyConversionBonus);
                }

                return quantityWithBonus;
            }
        }

        public Item Item
        {
            get { return ItemStore.Get(ItemReference); }
        }

        public Purchase Purchase
        {
            get { return PurchaseStore.Get(PurchaseReference); }
        }

        public void Grant()
        {
            PlayerItemStore.Get(ItemReference).Grant(Quantity);
        }

        public int CompareTo(PurchaseOutput other)
        {
            if (other == null)
            {
                return 1;
            }
            else
            {
                // Compares by Quantity including the bonus, so the order can change when the
                // conversion bonus changes; a null other sorts first.
                return Quantity.CompareTo(other.Quantity);
            }
        }
    }
}
