/*
 * Fills one mastery-tier row: the highlight if it is the current tier, the required amount, an
 * alternate background on even tiers, rounded bottom corners on the last row, and as many stars as
 * the tier number.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageMasteryInfoTier : MonoBehaviour
{
    [SerializeField] private FlexibleImageLite background;
    [SerializeField] private GameObject[] stars;
    [SerializeField] private GameObject highlight;
    [SerializeField] private Text requiredAmountText;

    [SerializeField] private Color alternateBgColor;

    [SerializeField] private float lastBottomCornerRadius;

    public void Initialize(int tier, int requiredAmount, bool isCurrent, bool isLast)
    {
        highlight.SetActive(isCurrent);
        requiredAmountText.text = requiredAmount.ToString();

        // Odd tiers keep the prefab's colour.
        if (tier % 2 == 0)
        {
            background.color = alternateBgColor;
        }

        if (isLast)
        {
            // Only the two bottom radii are set, so the last row rounds only its lower corners.
            background.BorderRadii = new Vector4(0, 0, lastBottomCornerRadius, lastBottomCornerRadius);
        }

        for (var i = 0; i < stars.Length; ++i)
        {
            // The first tier stars are shown, e.g. tier 2 with 3 stars shows the first two.
            stars[i].SetActive(tier >= i + 1);
        }
    }
}
