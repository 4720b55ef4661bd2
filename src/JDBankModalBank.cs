/*
 * Shows bank progress as a slider, the next tier's pot capacity, and a claim button whose action
 * JDBankModal supplies.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;

public class JDBankModalBank : MonoBehaviour
{
    [SerializeField] private Slider bankSlider;
    [SerializeField] private Text nextTierAmountText;
    [SerializeField] private GameObject nextTierAmountContainer;
    [SerializeField] private JButton claimButton;

    public void UpdateProgress(long acquiredForTier, long requiredForTier)
    {
        // A requirement of zero or less gives an empty slider instead of dividing by zero; e.g. 12
        // of 15 gives 0.8.
        float sliderValue = (requiredForTier <= 0) ? 0 : acquiredForTier/((float)requiredForTier);
        bankSlider.value = sliderValue;
        // The claim button shows only when the total exactly equals a nonzero requirement.
        claimButton.gameObject.SetActive(requiredForTier !=0 && acquiredForTier == requiredForTier);
    }

    public void Initialize(UnityAction onClaimButton)
    {
        claimButton.SetAction(onClaimButton);
    }

    public void UpdateNextTierAmount(CollectibleTier tier)
    {
        if (tier != null)
        {
            nextTierAmountText.text = TextFormatter.Cash(tier.CurrencyPotCapacity);
        }
        else
        {
            nextTierAmountContainer.SetActive(false);
        }
    }

    public void RemoveActions() {
        claimButton.RemoveActions();
    }
}
