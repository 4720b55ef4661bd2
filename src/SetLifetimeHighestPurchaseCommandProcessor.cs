/*
 * Raises the stored lifetime highest purchase to the command's value, never lowering it.
 */
using Model;
using RaltaRa.LitJson;

public class SetLifetimeHighestPurchaseCommandProcessor : ICommandProcessor
{

  public SetLifetimeHighestPurchaseCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }

    int value = (int) command.Data["value"];
    // Example: with 500 stored, a value of 300 leaves 500, while 800 stores 800.
    if (value > UserDataStore.GetInt("lifetime_highest_purchase", 0))
    {
      UserDataStore.Set("lifetime_highest_purchase", value);
    }
  }

  private bool Validate(Command command)
  {
    // Stays -1 when value is not a JSON natural, and that fails validation.
    int value = -1;
    JsonData rawVal = command.Data["value"];
    if (rawVal.IsNatural)
    {
      value = (int) rawVal;
    }

    if (value == -1)
    {
      Log.Exception("SetLifetimeHighestPurchaseCommandProcessor", "Value was missing for command " + command.Id);
      return false;
    }

    return true;
  }
}
