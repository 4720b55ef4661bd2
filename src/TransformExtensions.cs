/*
 * Casts a Transform to RectTransform, giving null if it is not one, and counts its active direct
 * children.
 */
using UnityEngine;

public static class TransformExtensions {
    public static RectTransform AsRectTransform(this Transform transform) {
        return transform as RectTransform;
    }

    public static int GetActiveChildCount(this Transform transform) {
        int count = 0;
        foreach (Transform child in transform) {
            // activeSelf ignores inactive parents, and grandchildren are never counted.
            if (child.gameObject.activeSelf) {
                count++;
            }
        }
        return count;
    }
}
