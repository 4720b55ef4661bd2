/*
 * Groups reward reference data by its Reference string so callers can fetch or grant every reward
 * for one reference. It also keeps a set of model-plus-reward-reference strings for existence
 * checks. Load must run before Add or Get, since it creates the dictionary they use.
 */
using System.Collections.Generic;
using System.Linq;
using Model;

public static class RewardStore{
  private static Dictionary<string,List<Reward>> rewardsByReference;
  private static bool loaded;
  private static HashSet<string> uniqueRewards = new HashSet<string>();

  public static void Unload() {
    loaded = false;
  }

  public static void Load(bool force = false) {
    if (loaded && !force) {
      return;
    }

    ReferenceDataStore.Load(force);

    rewardsByReference = new Dictionary<string,List<Reward>>();

    foreach (var reward in ReferenceDataStore.RefData.Rewards){
      Add(reward);
    }

    loaded = true;
  }

  public static Dictionary<string,List<Reward>>.KeyCollection AllReferences() {
    return rewardsByReference.Keys;
  }

  public static void Add(Reward reward){
    if (!rewardsByReference.ContainsKey(reward.Reference)) {
      rewardsByReference.Add(reward.Reference, new List<Reward>());
    }

    rewardsByReference[reward.Reference].Add(reward);

    // RewardExists matches only when RewardModelString has the same text as the model's
    // ToString().
    uniqueRewards.Add(reward.RewardModelString + reward.RewardReference);
  }

  public static List<Reward> Get(string reference){
    if (!rewardsByReference.ContainsKey(reference)) {
      return new List<Reward>();
    }

    // Returns a copy, so callers can change the list without altering the index; an unknown
    // reference gives an empty list.
    return new List<Reward>(rewardsByReference[reference]);
  }

  public static void Grant(string reference) {
    foreach (var reward in Get(reference)){
      reward.Grant();
    }
  }

  public static bool RewardExists(Reward.Model model, string reference) {
    return uniqueRewards.Contains(model.ToString() + reference);
  }
}
