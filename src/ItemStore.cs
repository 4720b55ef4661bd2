/*
 * Builds two in-memory indexes over the reference data's item list, one keyed by Reference and one
 * grouping items by Type, and answers lookups from them. Load must run before any query, because
 * both dictionaries stay null until then.
 */
using System.Collections.Generic;
using Model;

public static class ItemStore {
	private static Dictionary<string, Item> items;
	private static Dictionary<string, List<Item>> itemsByType;

	private static bool loaded;

	public static void Unload() {
		loaded = false;
	}
	
	public static void Load(bool force = false) {
		if (loaded && !force) return;
		
		ReferenceDataStore.Load(force);
		
		AddItemsFromList(ReferenceDataStore.RefData.Items);

		loaded = true;
	}

	public static Item Get(string reference) {
		Item item;
		items.TryGetValue(reference, out item);
		return item;
	}

	public static List<Item> GetAllByType(string type) {
		List<Item> allByType;
		itemsByType.TryGetValue(type, out allByType);
		return allByType ?? new List<Item>();
	}
	
	public static IEnumerable<string> AllReferences() {
		return new List<string>(items.Keys);
	}

	public static List<string> AllTypes() {
		return new List<string>(itemsByType.Keys);
	}

	public static List<Item> All() {
		return new List<Item>(items.Values);
	}

	/// <summary>
	/// Replaces both indexes rather than adding to them. Dictionary.Add throws on a repeated
	/// Reference, while items that share a Type are appended in list order.
	/// </summary>
	private static void AddItemsFromList(Item[] allItems) {
		items = (new Dictionary<string, Item>());
		itemsByType = (new Dictionary<string, List<Item>>());
		foreach (Item item in allItems) {
			items.Add(item.Reference, item);
			if (!itemsByType.ContainsKey(item.Type)) {
				itemsByType[item.Type] = new List<Item>();
			}
			itemsByType[item.Type].Add(item);
		}
	}
}
