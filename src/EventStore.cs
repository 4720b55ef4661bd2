/*
 * Loads events from a JSON file in persistent storage and event rewards from the reference data,
 * indexes them, and builds the three bet tiers from settings. Events are kept both in a list,
 * which the filtered queries scan, and in a dictionary by reference. Rewards are grouped per event
 * and sorted by point threshold so that a tier number maps to a list position. SaveNewData writes
 * a new file and version but does not reload, so Load(true) is needed before the new events
 * appear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Model;
using UnityEngine;
using RaltaRa;
using RaltaRa.LitJson;

public static class EventStore
{
  public static readonly string EventDataPath = Path.Combine(Application.persistentDataPath, "eventData.json");

  static List<Model.Event> events;
  static Dictionary<EventBetTier.Name, EventBetTier> betTiers;
  static Dictionary<string, Model.Event> eventsByReference;
  static Dictionary<string, List<EventReward>> eventRewardsByReference;

  public static bool Loaded { get; private set; }

  public static int PointsForNonThemedQuestion { get { return SettingsStore.GetInt("event_points_correct"); } }
  public static int PointsForThemedQuestion { get { return SettingsStore.GetInt("event_points_themed_correct"); } }
  /// <summary>
  /// The version lives in PlayerPrefs. SaveNewData writes it and Delete zeroes it; Load never sets
  /// it.
  /// </summary>
  public static int Version { get { return PlayerPrefs.GetInt("event_data_version", 0); } }

  public static void Unload()
  {
    Loaded = false;
  }

  public static void Load(bool force = false)
  {
    if (Loaded && !force)
    {
      return;
    }

    EventData data;
    if (File.Exists(EventDataPath))
    {
      string jsonString = File.ReadAllText(EventDataPath);
      data = JsonMapper.ToObject<EventData>(jsonString);
    }
    else
    {
      data = new EventData();
    }

    events = new List<Model.Event>(data.Events.Length);
    eventsByReference = new Dictionary<string, Model.Event>();
    eventRewardsByReference = new Dictionary<string, List<EventReward>>();
    foreach (Model.Event evt in data.Events)
    {
      Add(evt);
    }

    // Settings must be loaded before LoadBetTiers reads the multipliers. The event file does not
    // depend on the reference data, so it is read first.
    ReferenceDataStore.Load(force);
    SettingsStore.Load(force);

    LoadBetTiers();
    // When the reference data has no rewards, the reward index stays empty and GetRewards returns
    // null for every event.
    if (ReferenceDataStore.RefData.EventRewards != null) {
      for (int i = 0; i < ReferenceDataStore.RefData.EventRewards.Length; i++)
      {
        Add(ReferenceDataStore.RefData.EventRewards[i]);
      }

      SortEventRewards();
    }
    Loaded = true;
  }

  public static IEnumerable<string> AllReferences()
  {
    return new List<string>(eventsByReference.Keys);
  }

  public static void Add(Model.Event evt)
  {
    events.Add(evt);
    // Dictionary.Add throws on a duplicate reference, and by then the event is already in the
    // list.
    eventsByReference.Add(evt.Reference, evt);
  }

  public static void Add(EventReward reward)
  {
    // Rewards with zero or negative quantity are dropped, so they take up no tier position.
    if (reward.RewardQuantity <= 0)
    {
      return;
    }

    if (!eventRewardsByReference.ContainsKey(reward.EventReference))
    {
      eventRewardsByReference[reward.EventReference] = new List<EventReward>();
    }

    eventRewardsByReference[reward.EventReference].Add(reward);
  }

  public static void SortEventRewards() {
    foreach (KeyValuePair<string, List<EventReward>> kvp in eventRewardsByReference)
    {
      kvp.Value.Sort(
        delegate(EventReward r1, EventReward r2)
        {
          // Ascending threshold order makes tier 1 the lowest threshold. For example, thresholds
          // 500, 50 and 100 sort to 50, 100 and 500, so GetTierReward(reference, 2) returns the
          // 100-point reward.
          return r1.PointThreshold.CompareTo(r2.PointThreshold);
        }
      );
    }
  }

  public static Model.Event Get(string reference)
  {
    Model.Event evt;
    eventsByReference.TryGetValue(reference, out evt);
    return evt;
  }

  public static EventBetTier GetBetTier(int index)
  {
    // The index is cast to the enum, so only an index matching one of the three stored names is
    // found. Any other index throws KeyNotFoundException.
    return betTiers[(EventBetTier.Name)index];
  }

  public static EventBetTier GetBetTier(EventBetTier.Name name)
  {
    return betTiers[name];
  }

  public static Dictionary<EventBetTier.Name, EventBetTier> GetBetTiers()
  {
    // Returns the store's own dictionary, not a copy.
    return betTiers;
  }

  public static List<EventBetTier> GetBetTiersList()
  {
    return new List<EventBetTier>{betTiers[EventBetTier.Name.Low], betTiers[EventBetTier.Name.Medium], betTiers[EventBetTier.Name.High]};
  }

  public static List<Model.Event> Get(string model, string modelReference)
  {
    return events.FindAll(e => e.TargetModel == model && e.TargetReference == modelReference);
  }

  public static List<Model.Event> GetAllActive()
  {
    return events.FindAll(e => e.Active);
  }

  public static List<Model.Event> GetActive(string model)
  {
    return events.FindAll(e => e.TargetModel == model && e.Active);
  }

  public static List<Model.Event> GetActive(string model, EventType eventType)
  {
    return events.FindAll(e => e.TargetModel == model && e.EventType == eventType && e.Active);
  }

  public static List<Model.Event> GetActive(string model, string modelReference)
  {
    return events.FindAll(e => e.TargetModel == model && e.TargetReference == modelReference && e.Active);
  }

  public static List<Model.Event> Get(string model, string modelReference, EventType eventType)
  {
    return events.FindAll(delegate(Model.Event e) {
      return e.TargetModel == model && e.TargetReference == modelReference && e.EventType == eventType;
    });
  }

  public static List<Model.Event> GetActive(string model, string modelReference, EventType eventType)
  {
    return events.FindAll(delegate(Model.Event e) {
      return e.TargetModel == model && e.TargetReference == modelReference && e.EventType == eventType && e.Active;
    });
  }

  public static List<EventReward> GetRewards(string eventReference) {
    List<EventReward> rewards;
    eventRewardsByReference.TryGetValue(eventReference, out rewards);
    return rewards;
  }

  public static int GetTierIndexForReward(EventReward reward) {
    // Gives the reward's zero-based position in its event's sorted list, or -1 if that list does
    // not hold it. An event with no rewards makes GetRewards return null, and this call then
    // throws.
    return GetRewards(reward.EventReference).IndexOf(reward);
  }

  /**
   * Returns the Event Reward for an event that completes on a specific tier
   * The event reward is one indexed and  returned as a zero indexed component for ease of work with the Event Tier Rewards panel
   */

  public static EventReward GetTierReward(string eventReference, int tier) {
    return GetRewards(eventReference)[tier - 1];
  }

  public static void SaveNewData(string jsonString)
  {
    File.WriteAllText(EventDataPath, jsonString);
    FileSystem.SetNoBackupFlag(EventDataPath);
    // The JSON is parsed only to read LastUpdate for the stored version. The events in memory are
    // not replaced.
    EventData data = JsonMapper.ToObject<EventData>(jsonString);
    PlayerPrefs.SetInt("event_data_version", data.LastUpdate);
  }

  public static bool Delete()
  {
    if (File.Exists(EventDataPath))
    {
      File.Delete(EventDataPath);
      PlayerPrefs.SetInt("event_data_version", 0);
      return true;
    }
    return false;
  }

  public static void RemoveAll()
  {
    // Loaded stays true, so a later Load without force leaves the store empty.
    events.Clear();
    eventsByReference.Clear();
    eventRewardsByReference.Clear();
  }

  public static void UpdateAssetBundleStates()
  {
    foreach (var e in events)
    {
      // The flag is the inverse of what UpdateAssetBundleState returns.
      e.WaitingForAssetBundle = !e.UpdateAssetBundleState();
    }
  }

  private static void LoadBetTiers()
  {
    betTiers = new Dictionary<EventBetTier.Name, EventBetTier>
    {
      { EventBetTier.Name.Low, new EventBetTier(
        EventBetTier.Name.Low,
        SettingsStore.GetFloat("event.low_bet.reward_multiplier"),
        SettingsStore.GetInt("event.low_bet.points_multiplier")
      )},
      { EventBetTier.Name.Medium, new EventBetTier(
        EventBetTier.Name.Medium,
        SettingsStore.GetFloat("event.medium_bet.reward_multiplier"),
        SettingsStore.GetInt("event.medium_bet.points_multiplier")
      )},
      { EventBetTier.Name.High, new EventBetTier(
        EventBetTier.Name.High,
        SettingsStore.GetFloat("event.high_bet.reward_multiplier"),
        SettingsStore.GetInt("event.high_bet.points_multiplier")
      )}
    };
  }
}
