/*
 * Colour helpers: an RGB hex string with a leading '#' and no alpha, and a copy with only alpha
 * replaced.
 */
using UnityEngine;

public static class ColorExtensions {
    public static string ToHex(this Color colour) {
        return string.Format("#{0}", ColorUtility.ToHtmlStringRGB(colour));
    }

    public static Color SetAlpha(this Color color, float newAlpha) {
        return new Color(color.r, color.g, color.b, newAlpha);
    }
}
