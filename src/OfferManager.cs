using System;
using System.Collections.Generic;
using System.Linq;
using Model;

/// <summary>
/// Limited-time offers (LTO). A trigger ("lobby", "insufficient_funds", ...) activates at most one
/// offer: among the enabled offer groups of that trigger that are past their cool-down and within
/// their activation limit, the first by priority whose enabled offer has all its criteria
/// fulfilled. The activation is a PlayerOffer row (one per group) that expires after the group's
/// duration. Load after OfferStore and PlayerOfferStore.
/// </summary>
public static class OfferManager
{
  /// <summary>
  /// Trigger names the game fires besides "lobby"; they match OfferGroup.Trigger.
  /// </summary>
  public static class Triggers
  {
    public const string InsufficientFunds = "insufficient_funds";
  }

  private static bool loaded;

  public static void Unload()
  {
    loaded = false;
  }

  public static void Load()
  {
    if (loaded)
    {
      return;
    }

    OfferStore.Load();
    PlayerOfferStore.Load();
    loaded = true;
  }

  /// <summary>
  /// The player offer that expires last, active or not; null when none was ever activated.
  /// </summary>
  public static PlayerOffer LastActiveOffer
  {
    get
    {
      PlayerOffer last = null;
      foreach (PlayerOffer offer in PlayerOfferStore.AllOffers)
      {
        if (offer.Offer == null)
        {
          continue;
        }
        if (last == null || offer.ExpiresAt > last.ExpiresAt)
        {
          last = offer;
        }
      }
      return last;
    }
  }

  public static bool HasActiveOffer
  {
    get
    {
      PlayerOffer offer = LastActiveOffer;
      return offer != null && offer.Active;
    }
  }

  /// <summary>
  /// When the last activated offer ends (or ended); DateTime.MinValue when there is none.
  /// </summary>
  public static DateTime LastOfferEndTime
  {
    get
    {
      PlayerOffer offer = LastActiveOffer;
      return offer == null ? DateTime.MinValue : offer.ExpiresAt;
    }
  }

  /// <summary>
  /// Activates an offer for the trigger if one qualifies; true when one was activated. Nothing is
  /// activated while another offer is still running.
  /// </summary>
  public static bool Trigger(string trigger, User user)
  {
    Load();
    if (user == null || HasActiveOffer)
    {
      return false;
    }

    // Higher priority first; equal priorities keep their reference data order.
    IEnumerable<OfferGroup> groups = OfferStore.GetGroupsByTrigger(trigger).OrderByDescending(group => group.Priority);

    foreach (OfferGroup group in groups)
    {
      if (!group.Enabled)
      {
        continue;
      }

      PlayerOffer previous = PlayerOfferStore.Get(group.Reference);
      if (previous != null && (!previous.PastCoolDown || !previous.WithinActivationLimit))
      {
        continue;
      }

      Offer offer = ChooseOffer(group, user);
      if (offer == null)
      {
        continue;
      }

      int timesActivated = previous == null ? 0 : previous.TimesActivated;
      Activate(group, offer, group.DurationMinutes, timesActivated + 1);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Activates the offer at once for the given minutes, whatever its rules say.
  /// </summary>
  public static void Provide(Offer offer, float durationMinutes)
  {
    Load();
    OfferGroup group = OfferStore.GetGroup(offer);
    PlayerOffer previous = PlayerOfferStore.Get(offer.GroupReference);
    int timesActivated = previous == null ? 0 : previous.TimesActivated;

    EndOffer();
    Activate(group, offer, durationMinutes, timesActivated + 1, offer.GroupReference);
  }

  /// <summary>
  /// Ends the running offer, if there is one.
  /// </summary>
  public static void EndOffer()
  {
    PlayerOffer offer = LastActiveOffer;
    if (offer != null && offer.Active)
    {
      offer.End();
    }
  }

  private static Offer ChooseOffer(OfferGroup group, User user)
  {
    // Higher priority first; equal priorities keep their reference data order.
    IEnumerable<Offer> offers = group.Offers.OrderByDescending(offer => offer.Priority);
    foreach (Offer offer in offers)
    {
      if (offer.Enabled && offer.Criteria.TrueForAll(criteria => criteria.IsFulfilled(user)))
      {
        return offer;
      }
    }
    return null;
  }

  private static void Activate(OfferGroup group, Offer offer, float durationMinutes, int timesActivated, string groupReference = null)
  {
    string reference = group != null ? group.Reference : groupReference;
    DateTime expiration = SystemTime.Now.AddMinutes(durationMinutes);
    PlayerOfferStore.Write(new PlayerOffer(reference, offer.Reference, expiration, timesActivated));
  }
}
