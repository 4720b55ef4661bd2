/*
 * Identifies a player by an optional numeric user id, a Facebook id, or both; a null or empty
 * Facebook id counts as absent.
 */
using System;

public struct PlayerIdentifier
{
	public readonly int? UserId;
	public readonly string FacebookId;

	public PlayerIdentifier(int userId, string facebookId = null)
	{
		UserId = userId;
		FacebookId = facebookId;
	}

	public PlayerIdentifier(string facebookId)
	{
		UserId = null;
		FacebookId = facebookId;
	}

	public bool HasValue()
	{
		return UserId.HasValue || HasFacebookId();
	}

	public bool MatchesId(int userId)
	{
		return UserId.HasValue && UserId.Value == userId;
	}

	public bool MatchesFacebookId(string facebookId)
	{
		return HasFacebookId() && FacebookId == facebookId;
	}

	/// <summary>
	/// True when either id present on the argument equals the same id here; an id absent on either
	/// side never matches.
	/// </summary>
	public bool MatchesPartOfPlayerIdentifier(PlayerIdentifier identifier)
	{
		if(identifier.UserId.HasValue && MatchesId(identifier.UserId.Value)) return true;
		if(identifier.HasFacebookId() && MatchesFacebookId(identifier.FacebookId)) return true;
		return false;
	}

	public bool HasFacebookId()
	{
		return !String.IsNullOrEmpty(FacebookId);
	}
}
