using Model;
using RaltaRa.LitJson;

/// <summary>
/// Adds server-counted progress to the player's achievements: data {action, progress}, where
/// progress is optional and defaults to 1. Every uncompleted achievement tied to the action gets
/// the progress, as if the action had happened on this device.
/// </summary>
public class AchievementProgressCommandProcessor : ICommandProcessor
{

  public AchievementProgressCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }

    string action = command.Data["action"].GetString();
    JsonData progress = DataValue(command, "progress");
    Utilities.AchievementHelper.AddProgress(action, progress == null ? 1 : (int) progress.GetNatural());
  }

  private bool Validate(Command command)
  {
    JsonData action = DataValue(command, "action");
    JsonData progress = DataValue(command, "progress");

    if (action == null || !action.IsString || string.IsNullOrEmpty(action.GetString()))
    {
      Log.Exception("AchievementProgressCommandProcessorException", "Achievement action was missing for command with id: " + command.Id);
      return false;
    }

    if (progress != null && (!progress.IsNatural || progress.GetNatural() <= 0))
    {
      Log.Exception("AchievementProgressCommandProcessorException", "Progress was not a positive whole number for command with id: " + command.Id);
      return false;
    }

    return true;
  }

  /// <summary>
  /// The value under key, or null when the data is not an object, has no such key or holds null.
  /// </summary>
  private static JsonData DataValue(Command command, string key)
  {
    if (command.Data == null || command.Data.GetJsonType() != JsonType.Object || !command.Data.Keys.Contains(key))
    {
      return null;
    }
    return command.Data[key];
  }
}
