/*
 * Turns a leaderboard reward command into mailbox messages. Process maps the command JSON onto a
 * LeaderboardReward, looks up the reward set for its leaderboard type and stage, and creates one
 * LeaderboardReward mailbox message for each reward in the command's tier.
 */
using System;
using System.Collections.Generic;
using Model;
using RaltaRa.LitJson;

public class LeaderboardRewardCommandProcessor : ICommandProcessor
{
  public LeaderboardRewardCommandProcessor()
  {
  }

  public static void CreateLeaderboardRewardMessage(int leaderboardId, string leaderboardType,
                                                    string stageReference, int finalRank, MailboxReward reward,
                                                    DateTime updatedAt)
  {
    // The reward is serialized and parsed back to get a mutable JsonData. The leaderboard fields
    // are then added beside the reward's own fields.
    string serializedRewardData = JsonMapper.ToJson(reward);
    JsonData processedData      = JsonMapper.ToObject(serializedRewardData);
    processedData["leaderboard_id"  ] = leaderboardId      ;
    processedData["leaderboard_type"] = leaderboardType    ;
    processedData["stage_reference" ] = stageReference     ;
    processedData["final_rank"      ] = finalRank          ;

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.LeaderboardReward, processedData, updatedAt);
  }

  public void Process(Command command)
  {
    LeaderboardReward commandData = JsonMapper.ToObject<LeaderboardReward>(command.Data.ToJson());

    LeaderboardRewards rewards = LeaderboardRewardStore.Get(commandData.LeaderboardType, commandData.StageReference);
    List<StageLeaderboardReward> allRewards = rewards.Get(commandData.RewardTierReference);

    foreach (StageLeaderboardReward reward in allRewards)
    {
      MailboxReward mailboxReward = new MailboxReward(reward.RewardReference, reward.RewardType,
                                                      reward.RewardQuantity);
      CreateLeaderboardRewardMessage(commandData.LeaderboardId, commandData.LeaderboardType, commandData.StageReference,
                                     commandData.FinalRank, mailboxReward, command.UpdatedAt);
    }
  }
}
