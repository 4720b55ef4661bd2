/*
 * Builds in-memory lookups of offer groups, offers and offer criteria from the loaded reference
 * data, linking each offer into its group and each criterion into its offer. Load must run before
 * any lookup, and the indexes stay in place after Unload until the next Load replaces them.
 */
using System.Collections.Generic;

using Model;

public static class OfferStore
{    
    static Dictionary<string, OfferGroup> groups;
    static Dictionary<string, List<OfferGroup>> groupsByTrigger;
    static Dictionary<string, Offer> offers;
    static bool loaded;

    /// <summary>
    /// Only clears the flag so the next Load rebuilds; the dictionaries keep serving lookups until
    /// then.
    /// </summary>
    public static void Unload()
    {
        loaded = false;
    }

    /// <summary>
    /// Order matters: offers look up their group in groups and criteria look up their offer in
    /// offers, so a reference to a missing group or offer throws KeyNotFoundException, and a
    /// repeated reference makes Dictionary.Add throw.
    /// </summary>
    public static void Load(bool force = false)
    {
        if (loaded && !force)
            return;

        ReferenceDataStore.Load(force);
        RewardStore.Load(force);
        
        AddGroupsFromList(ReferenceDataStore.RefData.OfferGroups ?? new OfferGroup[]{});
        AddOffersFromList(ReferenceDataStore.RefData.Offers ?? new Offer[]{});
        AddCriteriaFromList(ReferenceDataStore.RefData.OfferCriteria ?? new OfferCriteria[]{});

        loaded = true;
    }

    public static IEnumerable<string> AllReferences()
    {
        return new List<string>(offers.Keys);
    }

    /// <summary>
    /// Returns null for an unknown reference, but throws if called before Load, while offers is
    /// still null.
    /// </summary>
    public static Offer GetOffer(string reference)
    {
        Offer offer;
        offers.TryGetValue(reference, out offer);
        return offer;
    }

    public static OfferGroup GetGroup(string reference)
    {
        OfferGroup offerGroup;
        groups.TryGetValue(reference, out offerGroup);

        return offerGroup;
    }

    public static OfferGroup GetGroup(Offer offer)
    {
        return GetGroup(offer.GroupReference);
    }

    /// <summary>
    /// Returns a copy so callers can change the list without touching the trigger index; an unknown
    /// trigger gives an empty list.
    /// </summary>
    public static List<OfferGroup> GetGroupsByTrigger(string trigger)
    {
        if (groupsByTrigger.ContainsKey(trigger))
            return new List<OfferGroup>(groupsByTrigger[trigger]);            
        else
            return new List<OfferGroup>();
    }

    public static void AddGroupsFromList(IList<OfferGroup> allGroups)
    {
        groups = new Dictionary<string, OfferGroup>();
        groupsByTrigger = new Dictionary<string, List<OfferGroup>>();
        foreach (OfferGroup offerGroup in allGroups)
        {
            groups.Add(offerGroup.Reference, offerGroup);
            
            // Group the groups by trigger for fast
            // access later.
            if (!groupsByTrigger.ContainsKey(offerGroup.Trigger))
                groupsByTrigger[offerGroup.Trigger] = new List<OfferGroup>();

            groupsByTrigger[offerGroup.Trigger].Add(offerGroup);
        }
    }

    public static void AddOffersFromList(IList<Offer> allOffers)
    {
        offers = new Dictionary<string, Offer>();
        foreach (Offer offer in allOffers)
        {
            offers.Add(offer.Reference, offer);
            groups[offer.GroupReference].AddOffer(offer);
        }
    }

    public static void AddCriteriaFromList(IList<OfferCriteria> allCriteria)
    {
        foreach (OfferCriteria criteria in allCriteria)
        {
            offers[criteria.OfferReference].AddCriteria(criteria);
        }
    }
}
