/*
 * Applies alpha, positioned sprites and sprite-plus-material bundles to UI graphics.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public static class ImageExtensions {
    /// <summary>
    /// Works on any Graphic, keeping RGB and replacing only alpha.
    /// </summary>
    public static void SetAlpha(this Graphic img, float alpha) {
        img.color = img.color.SetAlpha(alpha);
    }

    public static void SetPositionedSprite(this Image img, PositionedSprite sprite) {
        img.sprite = sprite.Sprite;
        // Size and anchored position are applied with the sprite, so the image takes the layout
        // stored with it.
        img.rectTransform.sizeDelta = sprite.SizeDelta;
        img.rectTransform.anchoredPosition = sprite.AnchoredPosition;
    }

    public static void SetWithProperties(this Image img, ImageProperties imgProperties) {
        img.sprite = imgProperties.Sprite;
        img.material = imgProperties.Material;
    }
}
