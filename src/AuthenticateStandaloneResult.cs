using System.Collections.Generic;

/// <summary>
/// The outcome of a Facebook or device games platform sign-in made outside the account flow:
/// on success the platform's id for the player and the parameters the server needs to verify it
/// ("access_token" or "auth_code"); on failure or cancel both are null.
/// </summary>
public class AuthenticateStandaloneResult
{
    public enum ResultType
    {
        Success,
        Failure,
        Cancelled
    }

    public AuthenticateStandaloneResult(ResultType type, string credentialId, Dictionary<string, object> credentialParams)
    {
        AuthResultType = type;
        CredentialId = credentialId;
        CredentialParams = credentialParams;
    }

    public ResultType AuthResultType { get; private set; }

    public string CredentialId { get; private set; }

    public Dictionary<string, object> CredentialParams { get; private set; }
}
