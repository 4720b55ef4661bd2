/*
 * Describes one reward loaded from JSON, with its model kept both as a string and as a cached
 * enum. Grant acts on the model: an Item reward hands its reference and Quantity to
 * PlayerItemStore, and any other model does nothing.
 */
using UnityEngine;
using System;
using Opencoding.CommandHandlerSystem;
using RaltaRa.LitJson;
using Model;


namespace Model
{
  public class Reward
  {
    [JsonAlias ("reference", false)]
    public readonly string Reference;

    [JsonAlias ("reward_model", false)]
    public readonly string RewardModelString;

    [JsonAlias ("reward_reference", false)]
    public readonly string RewardReference;

    [JsonAlias ("reward_quantity", false)]
    public readonly int RewardQuantity;

    private Model rewardModel;

    public Reward ()
    {
    }

    /// <summary>
    /// Copies through the main constructor, which also rebuilds RewardModelString from the enum.
    /// </summary>
    public Reward (Reward reward) :
      this (reward.Reference, reward.RewardModel, reward.RewardReference, reward.RewardQuantity)
    {
    }

    public Reward (string reference, Model rewardModel, string rewardReference, int quantity)
    {
      Reference = reference;
      RewardModel = rewardModel;
      RewardReference = rewardReference;
      RewardQuantity = quantity;
      RewardModelString = rewardModel.ToString ();
    }

    /// <summary>
    /// Virtual, so a subclass can change the amount Grant hands out without touching
    /// RewardQuantity.
    /// </summary>
    public virtual int Quantity {
      get {
        return RewardQuantity;
      }
    }

    public enum Model
    {
      Null,
      Item
    }


    public Model RewardModel {
      get {
        // Null means not yet resolved: the first read parses RewardModelString into the enum and
        // caches it for later reads.
        if (rewardModel == Model.Null) {
          rewardModel = (Model)Enum.Parse (typeof(Model), RewardModelString);
        }
        return rewardModel;
      }
      private set {
        rewardModel = value;
      }
    }


    public void Grant ()
    {
      switch (RewardModel) {
      case Model.Item:
        PlayerItemStore.Grant (RewardReference, Quantity);
        break;
      }
    }
  }
}
