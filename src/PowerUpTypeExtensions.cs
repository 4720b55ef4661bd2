/*
 * Loads a power-up icon from an Enabled or Disabled folder, named by the enum value. It also
 * negates PowerUpStore's used and seen checks.
 */
using Model;
using UnityEngine;

public static class PowerUpTypeExtensions {
    public static Sprite Icon(this PowerUpType type, bool enabled = true) {
        string enabledString = enabled ?  "Enabled" : "Disabled";
        return Resources.Load<Sprite>(Gilbert.PathCombine("Images", "PowerUps", enabledString, type.ToString()));
    }

    public static bool IsUnused(this PowerUpType type) {
        return !PowerUpStore.HasPowerUpBeenUsed(type);
    }

    public static bool IsUnseen(this PowerUpType type) {
        return !PowerUpStore.HasPowerUpBeenSeen(type);
    }
}
