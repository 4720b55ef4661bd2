/*
 * Estimates the fraction of an offer's value that the player saves. It prices the offer's hard and
 * soft currency at the per-unit dollar rate of a regular hard-currency purchase, then compares
 * that value with the offer's own price.
 */
using System.Collections.Generic;

namespace Model
{
    public static class OfferSavingsCalculator
    {
        public static float Get(Offer deal)
        {
            Purchase iAPClosestButLessInPriceComparedToDeal = FindIAPClosestButLessInPriceComparedTo(deal);
            // Dollars per hard-currency unit, from the chosen purchase's hard_currency output; for
            // example, $5 for 500 units gives 0.01.
            double dollarPerHardCurrency = iAPClosestButLessInPriceComparedToDeal.DollarCost 
                / iAPClosestButLessInPriceComparedToDeal.PurchaseOutputs.Find(output => output.ItemReference == "hard_currency").Quantity;

            double dollarValueOfSoftCurrencyInDeal = FindDollarValueOfSoftCurrencyInDeal(deal, dollarPerHardCurrency);
            double dollarValueOfHardCurrencyInDeal = FindDollarValueOfHardCurrencyInDeal(deal, dollarPerHardCurrency);
            double dollarValueOfBalanceInDeal = dollarValueOfSoftCurrencyInDeal + dollarValueOfHardCurrencyInDeal;

            double savingsAsVirutalCurrency = dollarValueOfBalanceInDeal - deal.Purchase.DollarCost;
            // Example: outputs worth $10 against a $5 offer give (10 - 5) / 10 = 0.5; a price
            // above the value gives a negative result.
            double savingsAsPercentageTotal = savingsAsVirutalCurrency / dollarValueOfBalanceInDeal;

            return (float) savingsAsPercentageTotal;
        }

        private static double FindDollarValueOfSoftCurrencyInDeal(Offer deal, double dollarPerHardCurrency)
        {
            OfferOutput offerOutput = deal.Outputs
                .Find(output => output.RewardReference == "soft_currency");

            int value = offerOutput == null ? 0 : offerOutput.Quantity;

            Purchase purchase = PurchaseStore.GetAllForItem("soft_currency").First();

            // Soft-currency unit price, as the first soft-currency purchase's Cost over its
            // soft_currency quantity, is then turned into dollars through dollarPerHardCurrency.
            double dollarPerGem = ((float)purchase.Cost / purchase.PurchaseOutputs.Find(output => output.ItemReference == "soft_currency").Quantity);

            return dollarPerGem * dollarPerHardCurrency * value;
        }

        private static double FindDollarValueOfHardCurrencyInDeal(Offer deal, double dollarPerHardCurrency)
        {
            OfferOutput offerOutput = deal.Outputs.Find(output => output.RewardReference == "hard_currency");
            int value = offerOutput == null ? 0 : offerOutput.Quantity;
            return value * dollarPerHardCurrency;
        }

        private static Purchase FindIAPClosestButLessInPriceComparedTo(Offer deal)
        {
            List<Purchase> candidates = PurchaseStore.GetAllForItem("hard_currency");
            Purchase result = candidates.First();

            foreach (Purchase purchase in candidates)
            {
                // The loop stops at the first candidate that costs more than the offer's purchase,
                // so it yields the closest cheaper one only when candidates come in ascending
                // Cost; if the first already costs more, the first is returned.
                if (purchase.Cost > deal.Purchase.Cost)
                    break;
                result = purchase;
            }

            return result;
        }
    }
}
