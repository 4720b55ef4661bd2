/*
 * Loads a store purchase's icon and formats its price, using the store's localized price for
 * in-app purchases.
 */
using Model;
using UnityEngine;
using Utilities;

public static class PurchaseExtensions {
    public static Sprite Icon(this Purchase purchase) {
        return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Store", purchase.Reference));
    }

    public static string PriceString(this Purchase purchase) {
        if (purchase.InAppPurchase) {
            var product = IAPManager.Instance.GetProduct(purchase.Reference);
            // Falls back to TextFormatter.Iap of the stored cost when the store has no product for
            // the reference.
            return (product == null) ? TextFormatter.Iap(purchase.Cost) : product.metadata.localizedPriceString;
        }

        return TextFormatter.Commas(purchase.Cost);
    }
}
