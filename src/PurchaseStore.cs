using System;
using System.Collections.Generic;

using Model;

using JetBrains.Annotations;

/// <summary>Contains all out purchase data.</summary>
[PublicAPI]
public static class PurchaseStore {

	/// <summary>
	/// A cache of the currency conversion bonuses of all tiers.
	/// </summary>
	private static float[] currencyConversionLevels;



	/// <summary>
	/// A cache of all purchases, referenced them by their unique references.
	/// </summary>
	private static Dictionary<string, Purchase> purchases;
	/// <summary>
	/// A cache of all item references.
	/// </summary>
	private static HashSet<string> itemReferences;

	/// <summary>
	/// Groups purchases together by the item they point to.
	/// </summary>
	private static Dictionary<string, List<Purchase>> purchasesByItem;

	/// <summary>The list of available limited deals.</summary>
	private static List<Purchase> limitedDeals;

	/// <summary>Whether or not the store is loaded.</summary>
	private static bool loaded;

	/*#####################*
	 * STATS
	 *#####################*/

	/// <summary>
	/// Gets the currency conversion bonus that the player should enjoy when
	/// converting gold to clams.
	/// </summary>
	/// <value>The currency conversion bonus.</value>
	public static float CurrencyConversionBonus {
		// Indexed by the highest completed tier, so that tier must be below the number of tiers
		// loaded; an out-of-range tier throws rather than falling back to a default.
		get { return currencyConversionLevels[PlayerCollectibleStore.HighestCompleteTier]; }
	}

	/// <summary>Unloads the data.</summary>
	public static void Unload() {
		// Only clears the flag; the cached dictionaries stay in memory until the next Load
		// rebuilds them.
		loaded = false;
	}

	/// <summary>Loads up game data.</summary>
	public static void Load(bool force = false) {
		if (loaded && !force) {
			return;
		}
		// Reference data must load first because the purchase lists below are read from
		// ReferenceDataStore.RefData.
		ReferenceDataStore.Load (force);
		SettingsStore.Load (force);
		UserDataStore.Load (force);
		PlayerCollectibleStore.Load (force);

		CollectibleTierStore.Load (force);
		PlayerCollectibleStore.Load (force);
		List<CollectibleTier> tiers = CollectibleTierStore.All();
		// Sized by tier count and filled by SetLevel, so SetLevel values must run 0 to Count-1
		// with no gaps; a larger SetLevel throws and a gap leaves a zero bonus.
		currencyConversionLevels = new float[tiers.Count];
		foreach(CollectibleTier collectibleTier in tiers) {
			currencyConversionLevels[collectibleTier.SetLevel] = collectibleTier.SoftCurrencyConversionBonus;
		}
		// Rebuilds every purchase cache from scratch, so a forced reload replaces rather than
		// merges earlier entries.
		AddPurchasesFromList (ReferenceDataStore.RefData.Purchases, ReferenceDataStore.RefData.PurchaseOutputs);

		// Set last so a throw part-way through leaves the store unloaded and the next Load
		// retries.
		loaded = true;
	}

	/// <summary>Gets the <see cref="Purchase"/> with the given reference.</summary>
	/// <param name="reference">The purchase's reference.</param>
	/// <returns>The <see cref="Purchase"/>.</returns>
	public static Purchase Get(string reference) {
		Purchase purchase;
		// Returns null when the reference is unknown instead of throwing.
		purchases.TryGetValue(reference, out purchase);
		return purchase;
	}

	/// <summary>
	/// Gets all purchases for a given item reference.
	/// </summary>
	/// <returns>All individual purchases of the given item.</returns>
	/// <param name="itemReference">The item.</param>
	public static List<Purchase> GetAllForItem(string itemReference) {
		List<Purchase> output = null;
		purchasesByItem.TryGetValue(itemReference, out output);

		if (output != null) {
			// Sorts the cached list in place, so later readers of the cache also see it sorted;
			// the copy returned below keeps callers from changing the cache.
			output.Sort();
		} else {
			// An unknown item yields a fresh empty list, never null.
			return new List<Purchase>();
		}

		return new List<Purchase>(output);
	}

	/// <summary>Gets all purchase references.</summary>
	/// <returns>All purchase references.</returns>
	public static IEnumerable<string> AllReferences() {
		return new List<string>(purchases.Keys);
	}

	/// <summary>Gets all item references.</summary>
	/// <returns>All item references.</returns>
	public static HashSet<string> AllItemReferences() {
		// Returns the live cached set, so changes by a caller alter the store.
		return itemReferences;
	}

	/// <summary>
	/// Gets all purchase objects.
	/// </summary>
	/// <returns>All purchase objects.</returns>
	public static Dictionary<string, Purchase>.ValueCollection All() {
		return purchases.Values;
	}

	/// <summary>
	/// Returns the IAP with the given cost.
	/// </summary>
	/// <param name="cost">Cost in cents usd.</param>
	/// <returns>An IAP available with the given cost.</returns>
	public static Purchase GetIAPWithCost(int cost) {
		// Returns the first match in dictionary order, so if several purchases share a cost which
		// one comes back is not fixed.
		foreach (Purchase p in All()) {
			if (p.Cost == cost && p.InAppPurchase && !p.LimitedDeal) {
				return p;
			}
		}
		return null;
	}

	/// <summary>Groups up purchase outputs per purchase.</summary>
	/// <param name="allPurchases">All purchases.</param>
	/// <param name="purchaseOutputs">All purchase outputs.</param>
	static void AddPurchasesFromList(Purchase[] allPurchases, PurchaseOutput[] purchaseOutputs)
	{
		// Add below throws on a duplicate purchase reference, so references must be unique in the
		// reference data.
		purchases = new Dictionary<string, Purchase>(allPurchases.Length);
		purchasesByItem = new Dictionary<string, List<Purchase>>(allPurchases.Length);
		limitedDeals = new List<Purchase>();
		itemReferences = new HashSet<string>();
		foreach (Purchase purchase in allPurchases)
		{
			purchases.Add(purchase.Reference, purchase);
			// Every purchase starts with an empty output list, so the null-coalescing below never
			// creates one and limited deals with no outputs still have a list.
			purchase.PurchaseOutputs = new List<PurchaseOutput>();
			if (purchase.LimitedDeal)
			{
				limitedDeals.Add(purchase);
			}
		}

		for(int i = 0; i < purchaseOutputs.Length; i++)
		{
			// Throws if an output names a purchase that does not exist.
			Purchase purchase = purchases[purchaseOutputs[i].PurchaseReference];
#pragma warning disable 0472
			purchase.PurchaseOutputs = purchase.PurchaseOutputs ?? new List<PurchaseOutput>();
#pragma warning restore 0472
			purchase.PurchaseOutputs.Add(purchaseOutputs[i]);
		}

		// Limited deals are left out of the by-item grouping, so GetAllForItem and
		// AllItemReferences never include them.
		for (int i = 0; i < allPurchases.Length; i++)
		{
			if (allPurchases[i].LimitedDeal)
				continue;
			Purchase purchase = allPurchases[i];
			// Sorted then reversed so the first entry is the greatest under the output's own
			// ordering; that output decides which item the purchase is listed under.
			purchase.PurchaseOutputs.Sort();
			purchase.PurchaseOutputs.Reverse();
			// Throws if a regular purchase has no outputs.
			string output = purchase.PurchaseOutputs.First().ItemReference;
			if (!purchasesByItem.ContainsKey(output))
			{
				purchasesByItem[output] = new List<Purchase>();
			}
			purchasesByItem[output].Add(purchase);
			itemReferences.Add(output);
		}
	}
}
