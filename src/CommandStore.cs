/*
 * Fetches server commands over the network, queues them, and runs each one through the processor
 * registered for its name. The static constructor registers HandleGetCommands for the GetCommands
 * reply, so a call to GetCommands leads to that handler filling the queue and draining it through
 * ProcessAllCommands. The last_command_id value in UserDataStore stops commands from being applied
 * twice across fetches. Once the queue is empty, the remote data is synced.
 */
using System;
using System.Collections.Generic;
using Model;
using RaltaRa;

public static class CommandStore
{
  static readonly Dictionary<string, ICommandProcessor> CommandProcessors = new Dictionary<string, ICommandProcessor>
  {
    {"achievement_progress", new AchievementProgressCommandProcessor()},
    {"friend_joined", new FriendJoinedCommandProcessor()},
    {"grant_item", new GrantItemCommandProcessor()},
    {"iap_complete_multi_output", new IapCompleteMultiOutputCommandProcessor()},
    {"leaderboard_reward", new LeaderboardRewardCommandProcessor()},
    {"mailbox_message", new MailboxMessageCommandProcessor()},
    {"mailbox_message_grant_item", new MailboxMessageGrantItemCommandProcessor()},
    {"remove_credential", new RemoveCredentialCommandProcessor()},
    {"tournament_leaderboard_reward", new TournamentLeaderboardRewardCommandProcessor()},
    {"set_player_data", new SetPlayerDataCommandProcessor()},
    {"set_lifetime_highest_purchase", new SetLifetimeHighestPurchaseCommandProcessor()}
  };


  static Queue<Command> commandQueue = new Queue<Command>();
  static bool fetching;

  static CommandStore()
  {
    NetworkManager.AddListener("GetCommands", HandleGetCommands);
  }

  public static void Load()
  {
    RemoteDataStore.Load();
  }

  public static void GetCommands()
  {
    // Only one fetch runs at a time; the flag is cleared on success or failure.
    if (fetching) {
      return;
    }

    fetching = true;
    Action<HTTPResponse> successHandler = delegate(HTTPResponse response) { fetching = false; };
    Action<HTTPResponse> failureHandler = delegate(HTTPResponse response) { fetching = false; };
    // Clearing before the request drops any commands left from an earlier fetch, so the reply's
    // list is processed on its own.
    commandQueue.Clear();
    NetworkManager.SendObject("GetCommands", null, successHandler, failureHandler, null, 10f);
  }

  public static void ProcessAllCommands()
  {
    while (commandQueue.Count != 0)
    {
      try
      {
        // ProcessNextCommand dequeues before anything can throw, so a failing command is logged
        // and skipped and the loop does not spin on it.
        ProcessNextCommand();
      }
      catch (System.Exception exception)
      {
        string message = "CommandStore: An uncaught exception occurred while processing a command: "
          + exception.GetType().Name + ", Message: " + exception.Message;
        Log.Exception("CommandStoreException", message, exception.StackTrace);
      }
    }

    RemoteDataStore.SyncData(null);
  }

  static void ProcessNextCommand()
  {
    if (commandQueue.Count == 0)
    {
      return;
    }

    Command command = commandQueue.Dequeue();
    ICommandProcessor processor = GetCommandProcessor(command.Name);
    if (processor == null)
    {
      string message = "CommandStore: Attempted to process unknown command: " + command.Name
        + " with id: " + command.Id + ". This command has been skipped.";
      Log.Exception("CommandStoreException", message);
      return;
    }

    // only process a command if we have data and it is new or we don't have data
    if (!UserDataStore.Exists("last_command_id") || command.Id > UserDataStore.GetInt("last_command_id", null))
    {
      processor.Process(command);
      // The id is stored only after Process returns, so a command whose processor throws is not
      // marked done. Example: with stored id 40 and incoming ids 39, 41 and 42, command 39 is
      // skipped, 41 and 42 run, and the stored id ends at 42.
      UserDataStore.Set("last_command_id", command.Id);
    }
  }

  static void HandleGetCommands(NetworkDataEvent networkDataEvent)
  {
    List<Command> commands = networkDataEvent.ToObject<List<Command>>();
    // An empty reply skips ProcessAllCommands, so no sync runs for it.
    if (commands.Count > 0)
    {
      foreach (Command command in commands)
      {
        commandQueue.Enqueue(command);
      }
      ProcessAllCommands();
    }
  }

  static ICommandProcessor GetCommandProcessor(string commandName)
  {
    ICommandProcessor processor;
    CommandProcessors.TryGetValue(commandName, out processor);
    return processor;
  }
}
