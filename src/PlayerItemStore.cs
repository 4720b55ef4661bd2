/*
 * Holds the player's item quantities in memory, keyed by item reference, and saves them through
 * Database. Load reads the PlayerItem table after ItemStore. Get lazily adds a zero-quantity entry
 * for a known item, and Buy spends hard currency inside a transaction. Refresh updates only
 * memory, and Replace updates only the table.
 */
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;
using Model;

public static class PlayerItemStore
{
  private static Dictionary<string, PlayerItem> items;
  private static bool loaded;

  public static List<PlayerItem> AllItems
  {
    get
    {
      return new List<PlayerItem>(items.Values);
    }
  }

  public static void Unload()
  {
    loaded = false;
  }

  public static void Load(bool force = false)
  {
    if (loaded && !force)
    {
      return;
    }

    Database.Load();
    ItemStore.Load(force);

    items = new Dictionary<string, PlayerItem>();
    using (var reader = Database.ReadTable<PlayerItem>())
    {
      while (reader.Read())
      {
        var playerItem = Database.ReadRow<PlayerItem>(reader);
        // Dictionary.Add throws if two rows share an ItemReference.
        items.Add(playerItem.ItemReference, playerItem);
      }
    }

    loaded = true;
  }

  /// <summary>
  /// Missing entries are created with quantity 0; if that entry has no Item, the reference is not
  /// cached and null is returned.
  /// </summary>
  public static PlayerItem Get(string reference)
  {
    PlayerItem playerItem;
    items.TryGetValue(reference, out playerItem);

    if (playerItem == null)
    {
      playerItem = new PlayerItem(reference, 0);
      if (playerItem.Item == null)
      {
        return null;
      }

      items.Add(reference, playerItem);
    }

    return playerItem;
  }

  public static Dictionary<string, PlayerItem>.ValueCollection GetAll()
  {
    return items.Values;
  }

  public static void Write(PlayerItem item)
  {
    item.SetGuid();
    item.Status = SyncStatus.Updated;
    Database.Save(item);
  }

  public static void Replace(IEnumerable<PlayerItem> newItems)
  {
    using (var transaction = new Transaction())
    {
      Database.DeleteAll<PlayerItem>();
      foreach (var item in newItems)
      {
        Database.Save(item);
      }
      transaction.Commit();
    }
  }

  public static bool Buy(Item item, int quantity)
  {
    PlayerItem hardCurrency = PlayerItemStore.Get("hard_currency");
    PlayerItem playerItem = PlayerItemStore.Get(item.Reference);

    int price = item.BuyPrice * quantity;
    // Rejects a zero or negative price as well as one above the balance; e.g. BuyPrice 50 times 3
    // is 150, which is refused with a balance of 149.
    if (price > hardCurrency.Quantity || price <= 0)
    {
      return false;
    }

    // Consume and Grant share one transaction, so the spend and the grant are committed together.
    using (var transaction = new Transaction())
    {
      hardCurrency.Consume(price);
      playerItem.Grant(quantity);
      transaction.Commit();
    }
    return true;
  }

  public static bool Buy(string itemReference, int quantity)
  {
    return Buy(ItemStore.Get(itemReference), quantity);
  }

  public static void Refresh(List<PlayerItem> playerItems)
  {
    foreach (PlayerItem item in playerItems)
    {
      items[item.ItemReference] = item;
    }
  }

  public static void Grant(string itemReference, int quantity)
  {
    PlayerItem item = PlayerItemStore.Get(itemReference);
    if (item == null)
    {
      return;
    }

    item.Grant(quantity);
  }
}
