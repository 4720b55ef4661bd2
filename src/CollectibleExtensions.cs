/*
 * Loads a collectible's icon from Resources by stripping spaces from its reference and lowercasing
 * it, under a folder picked by size; for example, "Gold Coin" becomes "goldcoin".
 */
using Model;
using UnityEngine;

public static class CollectibleExtensions {
    public static Sprite Icon(this Collectible collectible, string size = "Small") {
        string normalizedReference = collectible.Reference.Replace(" ", string.Empty).ToLower();
        return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "Collectibles", "Icons", "Regular", size, normalizedReference));
    }
}
