/*
 * Describes a purchasable bundle: a cost paid in an input item and the outputs granted on success.
 * Purchases with the real_money input are not charged from player items by Buy. Other purchases
 * spend the player's input item first and grant outputs only if that succeeds. Purchases sort by
 * Cost.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using RaltaRa.LitJson;

namespace Model
{
    public class Purchase : IComparable<Purchase>
    {
        [JsonAlias("cost", false)]
        public readonly int Cost;

        [JsonAlias("reference", false)]
        public readonly string Reference;

        [JsonAlias("input_item_reference", false)]
        public readonly string InputItemReference;

        [JsonAlias("limited_deal", false)]
        public readonly bool LimitedDeal;

        public List<PurchaseOutput> PurchaseOutputs { get; set; }

        public bool DisablesAds
        {
            get
            {
                if (!InAppPurchase)
                {
                    return false;
                }

                // If the setting is absent the minimum is 0, so any in-app purchase disables ads.
                int minToHideAds = SettingsStore.GetInt("min_purchase_to_hide_ads", 0);
                return Cost >= minToHideAds;
            }
        }

        public double DollarCost
        {
            // Cost is divided by 100, so 499 becomes 4.99.
            get { return Cost / 100.0; }
        }

        public Item InputItem
        {
            get { return ItemStore.Get(InputItemReference); }
        }

        public string Name
        {
            get { return TranslationStore.GetTranslation("purchase." + Reference); }
        }

        public string Description
        {
            get
            {
                // Lists each output's quantity, including any bonus, formatted as cash and
                // separated by commas.
                return Talrerix.Join<string>(
                    ", ",
                    PurchaseOutputs.Map(
                        output => TextFormatter.Cash(output.Quantity, 2))
                    );
            }
        }

        public bool InAppPurchase
        {
            get { return InputItemReference == "real_money"; }
        }

        public Purchase() : base() { }

        public Purchase(string reference, string inputReference, int cost) : this()
        {
            Reference = reference;
            Cost = cost;
            InputItemReference = inputReference;
        }

        public bool ChargeFor()
        {
            // Charges the cost without granting outputs and without the real_money check; Buy does
            // both.
            return PlayerItemStore.Get(InputItemReference).Consume(Cost);
        }

        public bool Buy()
        {
            bool chargeSuccessful = true;
            if (!InAppPurchase)
            {
                // Consume returns false when the balance is too low, which skips every grant and
                // leaves the player's items unchanged.
                chargeSuccessful = PlayerItemStore.Get(InputItemReference).Consume(Cost);
            }
            if (chargeSuccessful)
            {
                foreach (PurchaseOutput output in PurchaseOutputs)
                {
                    output.Grant();
                }
            }
            return chargeSuccessful;
        }

        public int CompareTo(Purchase other)
        {
            // A null other sorts before this purchase.
            if (other == null)
            {
                return 1;
            }
            else
            {
                return Cost.CompareTo(other.Cost);
            }
        }
    }
}
