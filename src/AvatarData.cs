/*
 * Value type carrying one player's identifier, title reference, avatar sprite and background
 * sprite.
 */
using UnityEngine;

public struct AvatarData
{
    public PlayerIdentifier Identifier { get; set; }
    public string TitleReference { get; set; }
    public Sprite AvatarSprite { get; set; }
    public Sprite BackgroundSprite { get; set; }
}
