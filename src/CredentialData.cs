/*
 * Holds a credential identifier, which is fixed after construction, with the time it was added and
 * a player name that starts empty unless the three-argument constructor sets it.
 */
using System;

public class CredentialData
{

	public CredentialData(string credentialId, DateTime timeAdded)
	{
		CredentialId = credentialId;
		TimeAdded = timeAdded;
		PlayerName = string.Empty;
	}

	public CredentialData(string credentialId, DateTime timeAdded, string playerName) : this(credentialId, timeAdded)
	{
		PlayerName = playerName;
	}

	public DateTime TimeAdded { get; set; }
	public string CredentialId { get; private set; }
	public string PlayerName { get; private set; }

	public void SetPlayerName(string name)
	{
		PlayerName = name;
	}
}
