/*
 * Fills the next-tier panel with its tier number, pot capacity and purchase bonus, hiding the
 * whole panel when there is no next tier.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

public class JDBankModalNextTierInfo : MonoBehaviour 
{
	[SerializeField] private Text tierText;
	[SerializeField] private Text jDText;
	[SerializeField] private Text purchaseBonusText;

	public void UpdateInfo(CollectibleTier tier)
	{
		if (tier == null)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		// The fraction is scaled and truncated, e.g. 0.155 becomes 15 percent.
		var softCurrencyBonusPercentage = (int) (tier.SoftCurrencyConversionBonus * 100);

		tierText.text = TranslationStore.GetTranslation("collectibles_tier_with_number", tier.SetLevel + 1);
		jDText.text = TranslationStore.GetTranslation("jd_bank_modal.bank_increase", TextFormatter.Cash(tier.CurrencyPotCapacity, 3));
		purchaseBonusText.text = TranslationStore.GetTranslation("jd_bank_modal.purchase_bonus", softCurrencyBonusPercentage);
	}
}
