/*
 * Stores the command data unchanged as an AdminGrantItem mailbox message, with no checks.
 */
using Model;

public class MailboxMessageGrantItemCommandProcessor : ICommandProcessor
{
  public MailboxMessageGrantItemCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    MailboxMessageStore.Create(MailboxMessage.MessageTypes.AdminGrantItem, command.Data, command.UpdatedAt);
  }
}
