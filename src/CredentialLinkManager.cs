/*
 * Sends credential link and unlink requests to the server and reports each outcome through a
 * caller callback. Each public method stores its callback in one static field per operation and
 * then sends. The result arrives later as a named network event, whose listener (registered in the
 * static constructor) invokes that field and clears it. Local send failures go into the same
 * handlers as server failure events. Callers that are not authenticated get a failure result at
 * once, and nothing is sent or stored.
 */
using RaltaRa;
using RaltaRa.LitJson;
using System.Collections.Generic;
using System;

public static class CredentialLinkManager
{
	/// <summary>
	/// A static constructor runs before the first use of any member, so these listeners are in
	/// place before the first request can be sent.
	/// </summary>
	static CredentialLinkManager()
	{
		NetworkManager.AddListener("LinkedCredential", HandleCredentialLinkSuccess);
		NetworkManager.AddListener("LinkCredentialConflict", HandleCredentialLinkConflict);
		NetworkManager.AddListener("LinkCredentialFailure", HandleCredentialLinkFailure);
		NetworkManager.AddListener("LinkedCredentialExisting", HandleCredentialLinkExistingSuccess);
		NetworkManager.AddListener("LinkCredentialExistingFailure", HandleCredentialLinkExistingFailure);
		NetworkManager.AddListener("UnlinkCredentialFailure", HandleUnlinkCredentialFailure);
		NetworkManager.AddListener("UnlinkedCredential", HandleUnlinkCredentialSuccess);
		NetworkManager.AddListener("UnlinkedAllCredentials", HandleUnlinkAllCredentialsSuccess);
	}

	public static void LinkCredential(string credentialType, string credentialId, Dictionary<string, object> credentialParams, Action<LinkCredentialResult> callback)
	{
		if (!AuthenticationStore.IsAuthenticated)
		{
			callback(new LinkCredentialResult(LinkCredentialResult.ResultType.Failure));
			return;
		}
		// Only one link request is tracked: a second call before the reply replaces this callback,
		// and the earlier caller is never called back.
		linkCredentialCallback = callback;
		LinkCredentialPayload payload = new LinkCredentialPayload(credentialType, credentialId, credentialParams);
		// The send-success handler is empty because the result arrives separately as a
		// LinkedCredential, LinkCredentialConflict or LinkCredentialFailure event.
		NetworkManager.SendObject("LinkCredential", payload, response =>
		{
		}, response =>
		{
			// Passing null works here because the failure handler never reads its event argument.
			HandleCredentialLinkFailure(null);
		});
	}

	public static void LinkCredentialExisting(string credentialType, string conflictUserToken, Action<bool> callback)
	{
		if (!AuthenticationStore.IsAuthenticated)
		{
			callback(false);
			return;
		}
		linkCredentialExistingCallback = callback;
		// The token given by the caller is sent as existing_user_api_token alongside the
		// credential type.
		LinkCredentialExistingPayload linkCredentialExistingPayload = new LinkCredentialExistingPayload(credentialType, conflictUserToken);
		NetworkManager.SendObject("LinkCredentialExisting", linkCredentialExistingPayload, response =>
		{
		}, response =>
		{
			HandleCredentialLinkExistingFailure(null);
		});
	}

	public static void UnlinkCredential(string credentialType, Action<UnlinkCredentialResultType> callback)
	{
		if (!AuthenticationStore.IsAuthenticated)
		{
			callback(UnlinkCredentialResultType.FailureToSend);
			return;
		}
		unlinkCredentialCallback = callback;
		UnlinkCredentialPayload unlinkCredentialPayload = new UnlinkCredentialPayload(credentialType);
		NetworkManager.SendObject("UnlinkCredential", unlinkCredentialPayload, response =>
		{
		}, response =>
		{
			// A local send failure is reported as FailureToSend, which is distinct from the
			// FailureFromServer result raised by the UnlinkCredentialFailure event.
			HandleUnlinkCredentialFailureToSend();
		});
	}

	public static void UnlinkAllCredentials(Action<bool> callback)
	{
		if (!AuthenticationStore.IsAuthenticated)
		{
			callback(false);
			return;
		}
		unlinkAllCredentialsCallback = callback;
		// No payload or send-failure handler is passed, so the callback is only invoked by the
		// UnlinkedAllCredentials event.
		NetworkManager.SendEvent("UnlinkAllCredentials");
	}

	private static void HandleCredentialLinkSuccess(NetworkDataEvent networkEvent)
	{
		var success = new LinkCredentialResult(LinkCredentialResult.ResultType.Success);
		// The stored callback is cleared only when SafeInvoke returns true; every handler below
		// except the conflict handler follows this pattern.
		if (linkCredentialCallback.SafeInvoke(success))
			linkCredentialCallback = null;
	}

	private static void HandleCredentialLinkFailure(NetworkDataEvent networkEvent)
	{
		var failure = new LinkCredentialResult(LinkCredentialResult.ResultType.Failure);
		if (linkCredentialCallback.SafeInvoke(failure))
			linkCredentialCallback = null;
	}

	private static void HandleCredentialLinkConflict(NetworkDataEvent networkEvent)
	{
		// With no pending link request the event is ignored. Otherwise the event body is read as a
		// CredentialConflictLinkedUser, whose linked_user object fills ConflictData, and it is
		// passed on as a Conflict result.
		if (linkCredentialCallback == null) return;
		var linkedUser = networkEvent.ToObject<CredentialConflictLinkedUser>();
		var conflict = new LinkCredentialResult(LinkCredentialResult.ResultType.Conflict, linkedUser);
		linkCredentialCallback(conflict);
		linkCredentialCallback = null;
	}

	private static void HandleCredentialLinkExistingSuccess(NetworkDataEvent networkEvent)
	{
		if (linkCredentialExistingCallback.SafeInvoke(true))
			linkCredentialExistingCallback = null;
	}

	private static void HandleCredentialLinkExistingFailure(NetworkDataEvent networkEvent)
	{
		if (linkCredentialExistingCallback.SafeInvoke(false))
			linkCredentialExistingCallback = null;
	}

	private static void HandleUnlinkCredentialSuccess(NetworkDataEvent networkEvent)
	{
		if (unlinkCredentialCallback.SafeInvoke(UnlinkCredentialResultType.Success))
			unlinkCredentialCallback = null;
	}

	private static void HandleUnlinkCredentialFailureToSend()
	{
		if (unlinkCredentialCallback.SafeInvoke(UnlinkCredentialResultType.FailureToSend))
			unlinkCredentialCallback = null;
	}

	private static void HandleUnlinkCredentialFailure(NetworkDataEvent networkEvent)
	{
		if (unlinkCredentialCallback.SafeInvoke(UnlinkCredentialResultType.FailureFromServer))
			unlinkCredentialCallback = null;
	}

	private static void HandleUnlinkAllCredentialsSuccess(NetworkDataEvent networkEvent)
	{
		if (unlinkAllCredentialsCallback.SafeInvoke(true))
			unlinkAllCredentialsCallback = null;
	}

	/// <summary>
	/// ConflictUser is set only for Conflict results; Success and Failure keep the default null.
	/// </summary>
	public struct LinkCredentialResult
	{
		public enum ResultType { Success, Failure, Conflict }

		public readonly ResultType Type;
		public readonly CredentialConflictLinkedUser ConflictUser;

		public LinkCredentialResult(ResultType type, CredentialConflictLinkedUser conflictUser = null)
		{
			Type = type;
			ConflictUser = conflictUser;
		}
	}
	public enum UnlinkCredentialResultType { Success, FailureToSend, FailureFromServer }

    /// <summary>
    /// Maps the JSON object under linked_user in a conflict event onto LinkCredentialConflictData.
    /// </summary>
    public class CredentialConflictLinkedUser
    {
		[JsonAlias("linked_user")]
		public LinkCredentialConflictData ConflictData { get; set; }
    }

	public class LinkCredentialConflictData
	{
		[JsonAlias("name")]
		public string Name { get; set; }
		[JsonAlias("facebook_id")]
		public string FacebookId { get; set; }
		[JsonAlias("last_played_stage")]
		public string LastPlayedStage { get; set; }
		[JsonAlias("level")]
		public int Level { get; set; }
		[JsonAlias("hard_currency")]
		public int HardCurrency { get; set; }
		[JsonAlias("soft_currency")]
		public long SoftCurrency { get; set; }

		[JsonAlias("api_token")]
		public string ApiToken { get; set; }
	}

	class LinkCredentialExistingPayload
	{
		public LinkCredentialExistingPayload(string credentialType, string existingUserApiToken)
		{
			CredentialType = credentialType;
			ExistingUserApiToken = existingUserApiToken;
		}

		[JsonAlias("credential_type")]
		public string CredentialType { get; set; }
		[JsonAlias("existing_user_api_token")]
		public string ExistingUserApiToken { get; set; }
	}

	/// <summary>
	/// Serialized with the snake_case names given by JsonAlias, so CredentialId is sent as
	/// credential_identifier.
	/// </summary>
	class LinkCredentialPayload
	{
		public LinkCredentialPayload(string credentialType, string credentialId, Dictionary<string, object> credentialParams)
		{
			CredentialType = credentialType;
			CredentialId = credentialId;
			CredentialParams = credentialParams;
		}

		[JsonAlias("credential_params")]
		public Dictionary<string, object> CredentialParams { get; set; }
		[JsonAlias("credential_type")]
		public string CredentialType { get; set; }
		[JsonAlias("credential_identifier")]
		public string CredentialId { get; set; }
	}

	class UnlinkCredentialPayload
	{
		public UnlinkCredentialPayload(string credentialType)
		{
			CredentialType = credentialType;
		}

		[JsonAlias("credential_type")]
		public string CredentialType { get; set; }
	}

	/// <summary>
	/// One pending callback per operation. Each is set by its public method and reset to null by
	/// its handlers once the result has been reported.
	/// </summary>
	static Action<LinkCredentialResult> linkCredentialCallback;
	static Action<bool> linkCredentialExistingCallback;
	static Action<bool> unlinkAllCredentialsCallback;
	static Action<UnlinkCredentialResultType> unlinkCredentialCallback;
}
