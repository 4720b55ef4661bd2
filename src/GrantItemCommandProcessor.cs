using Model;
using RaltaRa.LitJson;

/// <summary>
/// Grants an item straight into the player's inventory, with no mailbox message: data
/// {reference, quantity}. Compare mailbox_message_grant_item, which lets the player open it.
/// </summary>
public class GrantItemCommandProcessor : ICommandProcessor
{

  public GrantItemCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }

    string itemReference = command.Data["reference"].GetString();
    int quantity = (int) command.Data["quantity"].GetNatural();
    PlayerItemStore.Grant(itemReference, quantity);
  }

  private bool Validate(Command command)
  {
    JsonData reference = command.Data.SafeGet("reference");
    JsonData quantity = command.Data.SafeGet("quantity");

    if (reference == null || !reference.IsString)
    {
      Log.Exception("GrantItemCommandProcessorException", "Item reference was missing for command with id: " + command.Id);
      return false;
    }

    // Only a whole, positive quantity grants anything; 0 or less is refused, not subtracted.
    if (quantity == null || !quantity.IsNatural || quantity.GetNatural() <= 0)
    {
      Log.Exception("GrantItemCommandProcessorException", "Quantity was missing or not positive for command with id: " + command.Id);
      return false;
    }

    if (ItemStore.Get(reference.GetString()) == null)
    {
      Log.Exception("GrantItemCommandProcessorException", "Item reference was not found for command with id: " + command.Id);
      return false;
    }

    return true;
  }
}
