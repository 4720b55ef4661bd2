/*
 * Signs the user out of one credential type named by a command. Validate requires credential_type
 * and credential_identifier to be JSON strings, and the user must currently be authenticated with
 * exactly that type and identifier. Any failure is logged and the command is ignored.
 */
using Model;
using RaltaRa.LitJson;

public class RemoveCredentialCommandProcessor : ICommandProcessor
{

  public RemoveCredentialCommandProcessor()
  {
  }

  public void Process(Command command)
  {
    if (!Validate(command))
    {
      return;
    }

    string credentialType = command.Data["credential_type"].GetString();
    // The identifier serves only in the check; the sign-out itself uses the type alone.
    AuthenticationStore.SignOutOfAccount(credentialType);
  }

  private bool Validate(Command command)
  {
    string credentialType = null;
    string credentialIdentifier = null;

    JsonData commandCredType = command.Data["credential_type"];
    JsonData commandCredID = command.Data["credential_identifier"];

    // Non-string values leave these null, which the checks below reject.
    if (commandCredType.IsString)
    {
      credentialType = (string) commandCredType;
    }

    if (commandCredID.IsString)
    {
      credentialIdentifier = (string) commandCredID;
    }
    
    if (credentialType == null)
    {
      Log.Exception("RemoveCredentialCommandProcessorException", "credentialType was null for command with id: " + command.Id);
      return false;
    }

    if (credentialIdentifier == null)
    {
      Log.Exception("RemoveCredentialCommandProcessorException", "credentialIdentifier was null for command with id: " + command.Id);
      return false;
    }

    if (!AuthenticationStore.AuthenticatedWithTypeAndIdentifier(credentialType, credentialIdentifier))
    {
      Log.Exception("RemoveCredentialCommandProcessorException", "User was not authenticated with credential type/identifier for command with id: "
        + command.Id);
      return false;
    }

    return true;
  }
}
