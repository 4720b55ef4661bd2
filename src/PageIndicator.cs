/*
 * Displays one page dot by switching its image between the filled and unfilled sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour
{
    [SerializeField]
    private Sprite filledSprite;

    [SerializeField]
    private Sprite unFilledSprite;

    [SerializeField]
    private Image indicatorImage;

    public void SetFill(bool filled)
    {
        indicatorImage.sprite = filled ? filledSprite : unFilledSprite;
    }
}
