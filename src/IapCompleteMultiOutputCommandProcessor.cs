/*
 * Handles a completed in-app purchase command by turning its outputs into Iap mailbox messages.
 * Process checks that items and iap_reference are present with the expected JSON types and looks
 * up the Purchase. It then delivers either the player offer's outputs for a limited deal or the
 * command's item list for a regular purchase. Only when delivery returns true does it raise the
 * stored lifetime highest purchase and, for a purchase that disables ads, set the ad_free flag.
 */
using System;
using System.Collections.Generic;
using Model;
using RaltaRa.LitJson;

public class IapCompleteMultiOutputCommandProcessor : ICommandProcessor
{

  public IapCompleteMultiOutputCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!ValidateCommandData(command))
    {
      return;
    }

    string iapReference = command.Data["iap_reference"].GetString();
    Purchase purchase = PurchaseStore.Get(iapReference);
    if (purchase == null)
    {
      Log.Exception("IapCompleteMultiOutputCommandProcessorException", "IAP reference was not found for command with id: " + command.Id);
      return;
    }

    // Limited deals take their outputs from the matching player offer; the items array is
    // validated but not used on that path.
    bool deliveredSuccessfully = purchase.LimitedDeal ? ProcessLimitedDeal(command, purchase) : ProcessRegularPurchase(command, purchase);

    if (deliveredSuccessfully)
    {
      // Records purchase.Cost only when it exceeds the stored value.
      RecordLifetimeHighestPurchase(purchase.Cost);

      if (purchase.DisablesAds) {
        UserDataStore.Set("ad_free", true);
      }
    }
  }

  private static bool ProcessLimitedDeal(Command command, Purchase purchase)
  {
    PlayerOffer playerOffer = PlayerOfferStore.GetForPurchase(purchase);
    if (playerOffer == null)
    {
      Log.Exception("IapCompleteMultiOutputCommandProcessorException", "No player offer found for LTO IAP, command id: " + command.Id);
      return false;
    }

    // Creates one message per offer output, each tagged with the offer reference, and then ends
    // the player offer.
    foreach (OfferOutput offerOutput in playerOffer.Offer.Outputs)
    {
      CreateMailboxEntry(command, purchase, offerOutput.RewardReference, offerOutput.Quantity, playerOffer.OfferReference);
    }      
    playerOffer.End();
    return true;
  }

  private static bool ProcessRegularPurchase(Command command, Purchase purchase)
  {
    JsonData itemsData = command.Data["items"];

    // Items are validated one at a time inside the loop. If an item fails, the method returns
    // false with messages for the earlier items already created.
    for (int i = 0; i < itemsData.Count; i++)
    {
      JsonData item = itemsData[i];
      if (!ValidateItemData(command.Id, item))
      {
        return false;
      }

      string itemReference = item["reference"].GetString();
      // The delivered quantity comes from the purchase's output matching this reference, not from
      // the item's own quantity field, which is only checked for zero.
      int quantity = purchase.PurchaseOutputs.Find(po => po.ItemReference == itemReference).Quantity;
      CreateMailboxEntry(command, purchase, itemReference, quantity);
    }
    return true;
  }

  /// <summary>
  /// The stored value defaults to 0 when unset. Example: with 499 stored, 999 replaces it, while
  /// 299 leaves 499.
  /// </summary>
  private static void RecordLifetimeHighestPurchase(int realValue) {
    int current = UserDataStore.GetInt("lifetime_highest_purchase", 0);
    if (realValue > current) {
      UserDataStore.Set("lifetime_highest_purchase", realValue);
    }
  }

  private static void CreateMailboxEntry(Command command, Purchase purchase, string itemReference, int quantity, string lto = null)
  {
    JsonData jsonData = new JsonData();
    jsonData["reward_type"] = "Item";
    jsonData["reference"] = itemReference;
    jsonData["quantity"] = (long) quantity;
    jsonData["iap_reference"] = purchase.Reference;

    // lto_reference appears only on entries created for limited deals.
    if (lto != null)
    {
      jsonData["lto_reference"] = lto;
    }

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.Iap, jsonData, command.UpdatedAt);
  }

  private static bool ValidateItemData(int commandId, JsonData item)
  {
    string itemReference = item["reference"].GetString();
    int quantity = (int) item["quantity"].GetNatural();
    if (quantity == 0)
    {
      Log.Exception("IapCompleteMultiOutputCommandProcessorException", "Quantity was zero for command with id: " + commandId);
      return false;
    }

    if (ItemStore.Get(itemReference) == null)
    {
      Log.Exception("IapCompleteMultiOutputCommandProcessorException", "Item reference was not found for command with id: " + commandId);
      return false;
    }

    return true;
  }

  private bool ValidateCommandData(Command command)
  {
    // Keys are checked in this order, and the first missing, null or wrongly typed one is logged
    // and ends validation.
    string[] requiredData = { "items", "iap_reference" };
    ICollection<string> keys = command.Data.Keys;
    foreach (string requirement in requiredData)
    {
      if (!keys.Contains(requirement))
      {
        Log.Exception("IapCompleteMultiOutputCommandProcessorException", requirement + " did not exist for command with id: " + command.Id);
        return false;
      }
      else if (command.Data[requirement] == null)
      {
        Log.Exception("IapCompleteMultiOutputCommandProcessorException", requirement + " was null for command with id: " + command.Id);
        return false;
      }
      else if (requirement == "items" && !command.Data[requirement].IsArray)
      {
        Log.Exception("IapCompleteMultiOutputCommandProcessorException", requirement + " was invalid for command with id: " + command.Id + ". Expected Array but got " + command.Data[requirement].GetType());
        return false;
      }
      else if (requirement == "iap_reference" && !command.Data[requirement].IsString)
      {
        Log.Exception("IapCompleteMultiOutputCommandProcessorException", requirement + " was invalid for command with id: " + command.Id + ". Expected String but got " + command.Data[requirement].GetType());
        return false;
      }
    }

    return true;
  }
}
