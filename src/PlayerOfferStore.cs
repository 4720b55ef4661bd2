/*
 * Caches at most one PlayerOffer per offer group, read from the PlayerOffer table. Refresh
 * rebuilds the cache from the table, and its list overload then lays the given offers on top.
 * Write saves an offer and updates its cache entry, while Replace rewrites only the table.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Model;

public static class PlayerOfferStore
{
  private static Dictionary<string, PlayerOffer> offers;
  private static bool loaded;

  public static List<PlayerOffer> AllOffers
  {
    get
    {
      return new List<PlayerOffer>(offers.Values);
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
    OfferStore.Load(force);

    Refresh();

    loaded = true;
  }

  public static PlayerOffer GetForPurchase(Purchase purchase)
  {
    var matchingOffers = AllOffers.Filter(
      (PlayerOffer offer) => offer.Offer.PurchaseReference == purchase.Reference
    );
    matchingOffers.Sort((PlayerOffer o1, PlayerOffer o2) => o1.ExpiresAt.CompareTo(o2.ExpiresAt));
    // Sorted by ExpiresAt ascending, so the last entry is the matching offer that expires latest;
    // null when none match.
    return matchingOffers.Count > 0 ? matchingOffers[matchingOffers.Count - 1] : null;
  }

  public static PlayerOffer Get(string groupReference)
  {
    PlayerOffer offer;
    offers.TryGetValue(groupReference, out offer);
    return offer;
  }

  public static void Write(PlayerOffer offer)
  {
    offer.SetGuid();
    offer.Status = SyncStatus.Updated;
    Database.Save(offer);
    offers[offer.OfferGroup] = offer;
  }

  public static void Replace(IEnumerable<PlayerOffer> newOffers)
  {
    using (var transaction = new Transaction())
    {
      Database.DeleteAll<PlayerOffer>();
      foreach (var offer in newOffers)
      {
        Database.Save(offer);
      }
      transaction.Commit();
    }
  }

  public static void Refresh()
  {
    offers = new Dictionary<string, PlayerOffer>();

    using (var reader = Database.ReadTable<PlayerOffer>())
    {
      while (reader.Read())
      {
        var offer = Database.ReadRow<PlayerOffer>(reader);
        // Add throws if two rows share an OfferGroup.
        offers.Add(offer.OfferGroup, offer);
      }
    }
  }

  public static void Refresh(List<PlayerOffer> playerOffers)
  {
    // Memory only: the given offers override the reloaded rows but are not saved.
    Refresh();
    foreach (PlayerOffer offer in playerOffers)
    {
      offers[offer.OfferGroup] = offer;
    }
  }
}
