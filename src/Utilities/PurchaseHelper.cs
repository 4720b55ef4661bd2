using Model;
using System.Linq;

namespace Utilities
{
	public static class PurchaseHelper
	{
		//returns the percentage of savings you get when buying this bundle (versus buying individual smaller bundles)
		public static double GetSavings(Purchase purchase)
		{
			var matchingPurchases = PurchaseStore.GetAllForItem(purchase.PurchaseOutputs.First().ItemReference);
			var smallestBundle = matchingPurchases.First();
			var priceOfOnePerItem = smallestBundle.DollarCost / smallestBundle.PurchaseOutputs.First().Quantity;
			var bundleCountFromSmallestBundle = purchase.DollarCost / priceOfOnePerItem;
			var numItemsInBundle = purchase.PurchaseOutputs.First().Quantity;

			return (numItemsInBundle / bundleCountFromSmallestBundle) - 1;
		}
	}
}
