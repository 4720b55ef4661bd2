/*
 * Writes one string into UserDataStore, keyed by the command's reference field, with its value
 * field as the stored string. Both fields must be JSON strings; otherwise Validate logs which one
 * failed and nothing is written.
 */
using Model;
using RaltaRa.LitJson;

public class SetPlayerDataCommandProcessor : ICommandProcessor
{

  public SetPlayerDataCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }


    string reference = (string) command.Data["reference"];
    string playerData = (string) command.Data["value"];
    UserDataStore.Set(reference, playerData);
  }

  private bool Validate(Command command)
  {
    string reference = null;
    string playerData = null;

    JsonData commandReference = command.Data["reference"];
    JsonData commandData = command.Data["value"];

    if (commandReference.IsString)
    {
      reference = (string) commandReference;
    }

    if (commandData.IsString)
    {
      playerData = (string) commandData;
    }

    // Reference is checked before value, so when both are wrong only the reference error is
    // logged.
    if (reference == null)
    {
      Log.Exception("SetPlayerDataCommandProcessor", "Player data reference was null for command with id: " + command.Id);
      return false;
    }

    if (playerData == null)
    {
      Log.Exception("SetPlayerDataCommandProcessor", "Player data value was null for command with id: " + command.Id);
      return false;
    }

    return true;
  }
}
