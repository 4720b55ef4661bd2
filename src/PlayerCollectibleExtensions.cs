/*
 * Gets a player collectible's icon from its underlying collectible.
 */
using Model;
using UnityEngine;

public static class PlayerCollectibleExtensions {
    public static Sprite Icon(this PlayerCollectible collectible, string size = "Small") {
        return collectible.Collectible.Icon(size);
    }
}
