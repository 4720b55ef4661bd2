/*
 * Stores the command data as an Admin mailbox message only when body_translation_key is a
 * non-empty string; a non-string or empty key is logged and the command is dropped.
 */
using Model;
using RaltaRa.LitJson;

public class MailboxMessageCommandProcessor : ICommandProcessor
{
  public MailboxMessageCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    string bodyTranslationKey = null;
    JsonData bodyKey = command.Data["body_translation_key"];
    if (bodyKey.IsString)
    {
      bodyTranslationKey = bodyKey.GetString();
    }
    
    if (string.IsNullOrEmpty(bodyTranslationKey))
    {
      Log.Exception("MailboxMessageCommandProcessor", "body_translation_key was null or empty for command with id: " + command.Id);
      return;
    }

    MailboxMessageStore.Create(MailboxMessage.MessageTypes.Admin, command.Data, command.UpdatedAt);
  }
}
