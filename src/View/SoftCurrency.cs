/*
 * Gives the top bar the soft currency of Valrovan.Instance's user.
 */
using UnityEngine;

namespace View
{
	public class SoftCurrency : TopBarCurrency
	{
		protected override long CurrencyAmount
		{
			get { return Valrovan.Instance.User.SoftCurrency; }
		}
	}
}
