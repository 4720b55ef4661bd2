/*
 * Keeps the mailbox in step with the player's Facebook connection. It shows a connect prompt to
 * players who have never connected, withdraws that prompt once they have, and creates a one-time
 * hard-currency reward message. A persisted lifetime flag records any past connection, and both
 * InitializeMessages at startup and RecordFbConnected on connection read and set it.
 */
using RaltaRa.LitJson;
using Model;

public static class IncentivizedFacebookConnectManager
{
  public const string FB_CONNECTED_IN_LIFETIME_USERDATA = "auth.fb_connected_in_lifetime";

  public static bool FbConnectedInLifetime
  {
    get
    {
      return UserDataStore.GetBool(FB_CONNECTED_IN_LIFETIME_USERDATA, false);
    }
    private set
    {
      UserDataStore.Set(FB_CONNECTED_IN_LIFETIME_USERDATA, value);
    }
  }

  public static int RewardAmount
  {
    get { return SettingsStore.GetInt("incentivized_fb_connect.hard_currency_reward"); }
  }

  public static void InitializeMessages(bool currentlyAuthenticatedWithFb)
  {
    if (currentlyAuthenticatedWithFb)
    {
      RecordFbConnected(false);
    }
    else if (FbConnectedInLifetime)
    {
      RemovePromptForConnectMailboxMessage(); // remove prompt in case of a leftover
    }
    else // not currently authenticated with facebook and never before, so check for a prompt to connect
    {
      CreatePromptForConnectMailboxMessage();
    }
  }

  public static void RecordFbConnected(bool eligibleForReward)
  {
    // Order matters: the reward check reads the flag before the last line sets it, so only the
    // first eligible connection creates a reward and later calls just set the flag again.
    RemovePromptForConnectMailboxMessage();
    if (!FbConnectedInLifetime && eligibleForReward)
    {
      CreateRewardClaimMailboxMessage();
    }
    FbConnectedInLifetime = true;
  }

  private static void RemovePromptForConnectMailboxMessage()
  {
    foreach (var message in MailboxMessageStore.AllMessagesOfType(MailboxMessage.MessageTypes.PromptForFbConnect))
    {
      message.MarkAsReadAndSeen();
    }
  }

  private static void CreatePromptForConnectMailboxMessage()
  {
    // only create one if there are no other existing prompts
    if (!MailboxMessageStore.AllMessagesOfType(MailboxMessage.MessageTypes.PromptForFbConnect).IsEmpty())
    {
      return;
    }

    var jsonData = new JsonData();
    jsonData["reward_type"] = "Item";
    jsonData["reference"] = "hard_currency";
    // The quantity is read from settings when the message is created and is stored as a long.
    jsonData["quantity"] = (long)RewardAmount;

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.PromptForFbConnect, jsonData, SystemTime.Now);
  }

  private static void CreateRewardClaimMailboxMessage()
  {
    var jsonData = new JsonData();
    jsonData["reward_type"] = "Item";
    jsonData["reference"] = "hard_currency";
    jsonData["quantity"] = (long)RewardAmount;

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.FbConnectReward, jsonData, SystemTime.Now);
  }
}
