/*
 * Turns a tournament leaderboard reward command into mailbox messages whose quantities are scaled
 * by the player's stage. Validate checks seven keys against exact JSON types and confirms the
 * tournament exists. Process then finds the player's participation for that tournament iteration
 * to choose the stage used for scaling. If no participation is stored, it falls back to the last
 * stage unlocked at the user's current level. Each reward in the command's tier becomes one
 * LeaderboardReward message carrying the tournament reference and the iteration's logging
 * reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Model;
using RaltaRa.LitJson;

public class TournamentLeaderboardRewardCommandProcessor : ICommandProcessor
{
  public TournamentLeaderboardRewardCommandProcessor()
  {
  }

  public static void CreateLeaderboardRewardMessage(int leaderboardId, string leaderboardType, string tournamentReference,
                                                    string tournamentLoggingReference, int finalRank,
                                                    MailboxReward reward, DateTime updatedAt)
  {
    // The reward is serialized and parsed back into a mutable JsonData, and the leaderboard and
    // tournament fields are added before storing.
    string serializedRewardData = JsonMapper.ToJson(reward);
    JsonData processedData      = JsonMapper.ToObject(serializedRewardData);
    processedData["leaderboard_id"             ] = leaderboardId         ;
    processedData["leaderboard_type"           ] = leaderboardType       ;
    processedData["tournament_reference"       ] = tournamentReference   ;
    processedData["tournament_logging_reference"] = tournamentLoggingReference;
    processedData["final_rank"                 ] = finalRank          ;

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.LeaderboardReward, processedData, updatedAt);
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }

    string tournamentReference = command.Data["tournament_reference"].GetString();
    // Validation has already ensured this is a JSON natural; it is narrowed to int here.
    int tournamentIteration    = (int) command.Data["tournament_iteration"].GetNatural();

    Tournament tournament = TournamentStore.Get(tournamentReference);
    PlayerTournamentParticipation ptp = PlayerTournamentParticipationStore.Get(tournamentReference, tournamentIteration);

    Stage lastUnlockedStage = null;
    // A missing participation is logged but not fatal: the stage falls back to the last one
    // unlocked at the user's current level.
    if (ptp == null)
    {
      Log.Exception("TournamentLeaderboardRewardCommandProcessorException", "Unable to find PlayerTournamentParticipation for command with id: " + command.Id);
      int level = UserDataStore.Level;
      lastUnlockedStage = StageStore.LastUnlockedStage(level);
    }
    else
    {
      lastUnlockedStage = StageStore.Get(ptp.LastUnlockedStageReference);
    }

    LeaderboardReward commandData = JsonMapper.ToObject<LeaderboardReward>(command.Data.ToJson());

    // Rewards are looked up by tournament reference, where the stage-based processor uses a stage
    // reference.
    LeaderboardRewards rewards = LeaderboardRewardStore.Get(commandData.LeaderboardType, tournamentReference);
    List<StageLeaderboardReward> allRewards = rewards.Get(commandData.RewardTierReference);

    foreach (StageLeaderboardReward reward in allRewards)
    {
      // The tier's base quantity is adjusted for this tournament and the chosen stage before it
      // goes into the message.
      int newQuantity = LeaderboardRewardHelper.GetRewardQuantityForTournament(tournament, lastUnlockedStage, reward.RewardQuantity);
      MailboxReward mailboxReward = new MailboxReward(reward.RewardReference, reward.RewardType, newQuantity);
      CreateLeaderboardRewardMessage(commandData.LeaderboardId, commandData.LeaderboardType, tournament.Reference,
                                     tournament.LoggingReference(tournamentIteration),
                                     commandData.FinalRank, mailboxReward, command.UpdatedAt);
    }
  }

  private bool Validate(Command command)
  {
    // Each key must be present and have exactly the listed JSON type; for example, a number sent
    // as a string fails.
    Dictionary<string, JsonType> requirements = new Dictionary<string, JsonType>
    {
      { "leaderboard_id"        , JsonType.Natural },
      { "leaderboard_type"      , JsonType.String },
      { "reward_tier_reference" , JsonType.String },
      { "tournament_reference"  , JsonType.String },
      { "tournament_bucket_reference", JsonType.String },
      { "tournament_iteration"  , JsonType.Natural },
      { "final_rank"            , JsonType.Natural }
    };

    ICollection<string> keys = command.Data.Keys;

    foreach (KeyValuePair<string, JsonType> requirement in requirements)
    {
      string key = requirement.Key;
      JsonType type = requirement.Value;

      if (!keys.Contains(key))
      {
        Log.Exception("TournamentLeaderboardRewardCommandProcessorException", key + " did not exist for command with id: " + command.Id);
        return false;
      }

      JsonData commandData = command.Data[key];
      // A null entry is rejected along with a type mismatch.
      if (commandData == null || commandData.GetJsonType() != type)
      {
        Log.Exception("TournamentLeaderboardRewardCommandProcessorException", "Invalid type received for key: " + key + " in command with id: "
          + command.Id);
        return false;
      }
    }

    // Confirming the tournament exists here lets Process read tournament.Reference without a null
    // check.
    string tournamentReference = command.Data["tournament_reference"].GetString();
    if (TournamentStore.Get(tournamentReference) == null)
    {
      Log.Exception("TournamentLeaderboardRewardCommandProcessorException", "Unable to find Tournament for command with id: " + command.Id);
      return false;
    }

    return true;
  }
}
