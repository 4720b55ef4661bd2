/*
 * Ties the shared currency bar to the soft-currency animations. The animator is set up with this
 * bar's finish callbacks, and expanding or contracting runs only when the bar reports it is ready,
 * with the base step first.
 */
using UnityEngine;

namespace View
{
	public class SoftCurrencyBar : CurrencyBar
	{
		public override void InitializeAnimator()
		{
			CurrencyBarAnimator.InitializeForSoftCurrency(new UnityEngine.Events.UnityAction(OnFinishedExpanding), new UnityEngine.Events.UnityAction(OnFinishedContracting));
		}

		public override void Expand(bool showInfoBubble = true)
		{
			if (!ReadyToExpand)
			{
				return;
			}

			base.Expand(showInfoBubble);
			CurrencyBarAnimator.ExpandSoftCurrency();
		}

		public override void Contract()
		{
			if (!ReadyToContract)
			{
				return;
			}

			base.Contract();
			CurrencyBarAnimator.ContractSoftCurrency();
		}
	}
}
