/*
 * Serializable, read-only bundle of a sprite with the size delta and anchored position it should
 * be displayed at.
 */
using UnityEngine;
using System;

[Serializable]
public class PositionedSprite {

    [SerializeField] Vector2 sizeDelta;
    [SerializeField] Vector2 anchoredPosition;
    [SerializeField] Sprite sprite;
    
    public Vector2 SizeDelta {
        get { return sizeDelta; }
    }

    public Vector2 AnchoredPosition {
        get { return anchoredPosition; }
    }

    public Sprite Sprite {
        get { return sprite; }
    }
}
