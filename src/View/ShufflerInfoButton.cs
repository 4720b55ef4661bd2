/*
 * Enable shows the shuffler info button and fills its bubble from translation keys, with the
 * user's hard currency in the footer; Disable hides it.
 */
using UnityEngine;

namespace View
{
	public class ShufflerInfoButton : InfoBubbleButton
	{
		public void Enable()
		{
			gameObject.SetActive(true);
			InfoBubbleBody.text = TranslationStore.GetTranslation("category_shuffler.cant_afford");
			InfoBubbleFooter.text = TranslationStore.GetTranslation ("category_shuffler.hard_currency_balance", Valrovan.Instance.User.HardCurrency);
		}

		public void Disable()
		{
			gameObject.SetActive(false);
		}
	}
}
