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
    JsonData progress = command.Data.SafeGet("progress");
    Utilities.AchievementHelper.AddProgress(action, progress == null ? 1 : (int) progress.GetNatural());
  }

  private bool Validate(Command command)
  {
    JsonData action = command.Data.SafeGet("action");
    JsonData progress = command.Data.SafeGet("progress");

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
}
