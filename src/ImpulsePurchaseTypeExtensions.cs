/*
 * Maps a purchase type to its reference: HardCurrency gives "hard_currency" and every other value
 * gives "soft_currency".
 */
using UnityEngine;

public static class ImpulsePurchaseTypeExtensions {
    public static string Reference(this ImpulsePurchaseModal.PurchaseType type) {
        return (type == ImpulsePurchaseModal.PurchaseType.HardCurrency) ? "hard_currency" : "soft_currency";
    }
}
