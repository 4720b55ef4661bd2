/*
 * Loads, creates and answers friend challenges over NetworkManager, and holds the last loaded
 * result. The static constructor subscribes handlers to server messages; those handlers parse the
 * payload and raise the matching public events. Outcomes therefore arrive through events, and the
 * per-request success callbacks do nothing besides clearing a cached response. PreviousLoadPayload
 * keeps the latest load and backs the lookup helpers. A challenge response is cached in
 * JPlayerPrefs until the server confirms it, so ResendIfCached can send it again later.
 */
using System;
using System.Collections.Generic;
using RaltaRa;
using RaltaRa.LitJson;
using Model;

namespace Model
{
  /// <summary>
  /// Filled from the ChallengesLoad message; each JsonAlias maps a snake_case JSON key to its
  /// field.
  /// </summary>
  public class ChallengeLoadPayload
  {
    [JsonAlias("challenge_histories")]
    public readonly ChallengeHistory[] ChallengeHistories;
    [JsonAlias("completed_challenges")]
    public readonly ChallengeResult[] CompletedChallenges;
    [JsonAlias("pending_outbound_challenges")]
    public readonly Challenge[] PendingOutboundChallenges;
    [JsonAlias("pending_inbound_challenges")]
    public readonly Challenge[] PendingInboundChallenges;

    /// <summary>
    /// Inbound challenges contribute their sender and outbound ones their receiver, so an id
    /// appearing in both lists is returned twice.
    /// </summary>
    public List<string> GetChallengedFbIds()
    {
      var fbIds = new List<string>();

      foreach (var inbound in PendingInboundChallenges)
      {
        fbIds.Add(inbound.SenderFbId);
      }

      foreach (var outbound in PendingOutboundChallenges)
      {
        fbIds.Add(outbound.ReceiverFbId);
      }

      return fbIds;
    }

    /// <summary>
    /// Sums GetScore for this id over every challenge history.
    /// </summary>
    public int GetNumChallengesWon(string facebookId)
    {
      var numChallengesWon = 0;

      foreach (var challengeHistory in ChallengeHistories)
      {
        numChallengesWon += challengeHistory.GetScore(facebookId);
      }

      return numChallengesWon;
    }
  }

  public class ChallengeCreatePayload
  {
    [JsonAlias("recipient_ids")]
    public readonly string[] RecipientFbIds;
  }

  public class ChallengeRespondPayload
  {
    [JsonAlias("challenge_result")]
    public readonly ChallengeResult ChallengeResult;
  }
}

public static class ChallengeStore
{
  /// <summary>
  /// Prefix for the JPlayerPrefs key that holds a response score until the server confirms it.
  /// </summary>
  private const string CacheKeyHeader = "ChallengeResult:";
  /// <summary>
  /// Set only by HandleChallengesLoad, so it stays null until the first load arrives.
  /// </summary>
  public static ChallengeLoadPayload PreviousLoadPayload { get; private set; }

  public static event Action<ChallengeLoadPayload> ChallengeLoadSuccessEvent;
  public static event Action ChallengeLoadFailEvent;
  public static event Action ChallengeCreateFailEvent;
  public static event Action<ChallengeCreatePayload> ChallengeCreateSuccessEvent;
  public static event Action<ChallengeCreatePayload> ChallengeCreateSuccessSomeChallengesExistEvent;
  public static event Action ChallengeRespondFailEvent;
  public static event Action ChallengeCreateFailNotAuthorizedWithFacebookEvent;
  public static event Action ChallengeCreateRequestSentEvent;
  public static event Action ChallengeCreateInternetLostEvent;
  public static event Action<ChallengeRespondPayload> ChallengeRespondSuccessEvent;

  static bool loaded;

  /// <summary>
  /// Runs before the class is first used, so the handlers are registered before any request goes
  /// out. The three respond failure messages share a single handler.
  /// </summary>
  static ChallengeStore()
  {
    NetworkManager.AddListener("ChallengesLoad", HandleChallengesLoad);
    NetworkManager.AddListener("ChallengesCreateFailNotAuthorizedWithFacebook", HandleChallengesCreateFailNotAuthorizedWithFacebook);
    NetworkManager.AddListener("ChallengesCreateFailInvalidParameters", HandleChallengesCreateFail);
    NetworkManager.AddListener("ChallengesCreateSuccess", HandleChallengesCreateSuccess);
    NetworkManager.AddListener("ChallengesCreateSuccessSomeChallengesExist", HandleChallengesCreateSuccessSomeChallengesExist);
    NetworkManager.AddListener("ChallengesRespondFailNotAuthorizedWithFacebook", HandleChallengesRespondFail);
    NetworkManager.AddListener("ChallengesRespondFailInvalidParameters", HandleChallengesRespondFail);
    NetworkManager.AddListener("ChallengesRespondFailNonexistentChallenge", HandleChallengesRespondFail);
    NetworkManager.AddListener("ChallengesRespondSuccess", HandleChallengesRespondSuccess);
  }

  public static void Load(bool force = false)
  {
    ReferenceDataStore.Load(force);
    loaded = true;
  }

  public static void Unload()
  {
    loaded = false;
  }

  /// <summary>
  /// Each wrapper detaches both listeners before invoking the caller's callback, so only the first
  /// of success or failure is delivered and nothing stays subscribed. detachListeners is declared
  /// as null first so the wrappers can capture it. The returned action lets the caller detach
  /// before either event fires.
  /// </summary>
  public static Action AttachSingleUseListenersForLoad(Action<ChallengeLoadPayload> onLoad, Action onFailure)
  {
    Action detachListeners = null;

    Action<ChallengeLoadPayload> onSuccessWrapper = null;
    Action onFailureWrapper = null;

    detachListeners = delegate ()
    {
      ChallengeLoadSuccessEvent -= onSuccessWrapper;
      ChallengeLoadFailEvent -= onFailureWrapper;
    };

    onSuccessWrapper = delegate (ChallengeLoadPayload payload)
    {
      detachListeners();
      onLoad.SafeInvoke(payload);
    };

    onFailureWrapper = delegate()
    {
      detachListeners();
      onFailure.SafeInvoke();
    };

    ChallengeLoadSuccessEvent += onSuccessWrapper;
    ChallengeLoadFailEvent += onFailureWrapper;

    return detachListeners;
  }

  public static void LoadChallenges()
  {
    // When not authorized, the load fails at once without contacting the server.
    if (Unauthorized("load"))
    {
      ChallengeLoadFailEvent.SafeInvoke();
      return;
    }

    var sendObject = new Dictionary<string, object>();

    // Success is delivered by HandleChallengesLoad through the ChallengesLoad listener, not by
    // this callback.
    Action<HTTPResponse> onSuccess = delegate (HTTPResponse response)
    {
    };

    Action<HTTPResponse> onFailure = delegate(HTTPResponse response)
    {
      ChallengeLoadFailEvent.SafeInvoke();
    };

    Action onNetworkFailure = delegate
    {
      ChallengeLoadFailEvent.SafeInvoke();
    };

    NetworkManager.SendObject("ChallengesLoad",
      sendObject,
      onSuccess,
      onFailure,
      onNetworkFailure,
      10f
    );
  }

  public static void SendChallenges(List<string> recipients, ChallengeDatum datum)
  {
    // Raised before any check, so listeners see it even when a check below fails right after. The
    // checks run in order: authorization, empty recipients, connectivity; each one fails with its
    // own event and stops.
    ChallengeCreateRequestSentEvent.SafeInvoke();

    if (Unauthorized("send"))
    {
      ChallengeCreateFailNotAuthorizedWithFacebookEvent.SafeInvoke();
      return;
    }

    if (recipients.IsEmpty())
    {
      ChallengeCreateFailEvent.SafeInvoke();
      return;
    }

    if (!Valrovan.IsOnline)
    {
      ChallengeCreateInternetLostEvent.SafeInvoke();
      return;
    }

    var sendObject = new Dictionary<string, object>()
    {
      {"recipient_ids", recipients},
      {"content", datum.Content},
      {"moves", datum.Moves},
      {"final_score", datum.FinalScore},
      {"stage_reference", datum.StageReference}
    };

    // Outcome events come from the ChallengesCreate listeners registered in the static
    // constructor, and no network-failure callback is passed.
    Action<HTTPResponse> onSuccess = delegate (HTTPResponse response)
    {

    };

    Action<HTTPResponse> onFailure = delegate(HTTPResponse response)
    {

    };

    NetworkManager.SendObject("ChallengesCreate",
      sendObject,
      onSuccess,
      onFailure,
      null,
      10f);
  }

  public static void RespondToChallenge(string opponentFbId, int finalScore)
  {
    // Returns silently, with no event raised and no score cached.
    if (Unauthorized("respond"))
    {
      return;
    }

    string saveKey = GetSaveKey(opponentFbId);

    // Only the first score is stored, so a resend through ResendIfCached leaves the cached value
    // unchanged.
    if (!JPlayerPrefs.HasKey(saveKey))
    {
      JPlayerPrefs.SetInt(saveKey, finalScore);
    }

    var sendObject = new Dictionary<string, object>()
    {
      {"opponent_fb_id", opponentFbId},
      {"final_score", finalScore}
    };

    Action<HTTPResponse> onSuccess = delegate (HTTPResponse response)
    {
      // The key is cleared only on success; after a failure it stays so ResendIfCached can send
      // the score again.
      JPlayerPrefs.DeleteKey(saveKey);
    };

    Action<HTTPResponse> onFailure = delegate(HTTPResponse response)
    {

    };

    NetworkManager.SendObject("ChallengesRespond",
      sendObject,
      onSuccess,
      onFailure,
      null,
      10f);
  }

  /// <summary>
  /// Example: opponent id 42 gives the key ChallengeResult:42.
  /// </summary>
  public static string GetSaveKey(string opponentFbId)
  {
    return CacheKeyHeader + opponentFbId;
  }

  /// <summary>
  /// Returns true when a cached score was found and a resend started, and false when nothing was
  /// cached. The resend still stops silently if authorization fails.
  /// </summary>
  public static bool ResendIfCached(string fbid)
  {
    string key = GetSaveKey(fbid);

    if (!JPlayerPrefs.HasKey(key))
    {
      return false;
    }

    int finalScore = JPlayerPrefs.GetInt(key, 0);
    ChallengeStore.RespondToChallenge(fbid, finalScore);
    return true;
  }

  /// <summary>
  /// Needs a completed load, because PreviousLoadPayload is read without a null check. It keeps
  /// results where the opponent either won or lost, and Array.Sort orders them by ChallengeResult's
  /// own comparison.
  /// </summary>
  public static ChallengeResult[] GetSortedChallengeResults(string opponentId)
  {
    ChallengeResult[] results = Array.FindAll(
      ChallengeStore.PreviousLoadPayload.CompletedChallenges,
      delegate(ChallengeResult element) {
        return (element.LoserFbId == opponentId || element.WinnerFbId == opponentId);
      }
    );
    Array.Sort(results);

    return results;
  }

  public static ChallengeHistory GetChallengeHistory(string opponentId)
  {
    // Returns null before any load or when histories are missing; otherwise Array.Find returns the
    // first history involving this id, or null if none does.
    if (ChallengeStore.PreviousLoadPayload == null ||
        ChallengeStore.PreviousLoadPayload.ChallengeHistories == null)
    {
      return null;
    }

    return Array.Find(ChallengeStore.PreviousLoadPayload.ChallengeHistories,
      delegate(ChallengeHistory challengeHistory) {
        return (challengeHistory.Player1FbId == opponentId ||
          challengeHistory.Player2FbId == opponentId);
      }
    );
  }

  /// <summary>
  /// Returns null when no pending outbound challenge goes to this id; like
  /// GetSortedChallengeResults, it needs a completed load.
  /// </summary>
  public static Challenge GetPendingOutboundChallenge(string opponentId)
  {
    return Array.Find(ChallengeStore.PreviousLoadPayload.PendingOutboundChallenges,
      delegate(Challenge challenge) {
        return challenge.ReceiverFbId == opponentId;
      }
    );
  }

  static void HandleChallengesLoad(NetworkDataEvent networkDataEvent)
  {
    var loadPayload = networkDataEvent.ToObject<ChallengeLoadPayload>();
    // Stored before the event fires, so handlers that read PreviousLoadPayload see this payload.
    PreviousLoadPayload = loadPayload;
    ChallengeLoadSuccessEvent.SafeInvoke(loadPayload);
  }

  static void HandleChallengesCreateFail(NetworkDataEvent networkDataEvent)
  {
    ChallengeCreateFailEvent.SafeInvoke();
  }

  static void HandleChallengesCreateSuccess(NetworkDataEvent networkDataEvent)
  {
    var createPayload = networkDataEvent.ToObject<ChallengeCreatePayload>();
    ChallengeCreateSuccessEvent.SafeInvoke(createPayload);
  }

  static void HandleChallengesCreateSuccessSomeChallengesExist(NetworkDataEvent networkDataEvent)
  {
    var createPayload = networkDataEvent.ToObject<ChallengeCreatePayload>();
    ChallengeCreateSuccessSomeChallengesExistEvent.SafeInvoke(createPayload);
  }

  static void HandleChallengesRespondFail(NetworkDataEvent networkDataEvent)
  {
    ChallengeRespondFailEvent.SafeInvoke();
  }

  static void HandleChallengesCreateFailNotAuthorizedWithFacebook(NetworkDataEvent networkDataEvent)
  {
    ChallengeCreateFailNotAuthorizedWithFacebookEvent.SafeInvoke();
  }

  static void HandleChallengesRespondSuccess(NetworkDataEvent networkDataEvent)
  {
    var respondPayload = networkDataEvent.ToObject<ChallengeRespondPayload>();
    ChallengeRespondSuccessEvent.SafeInvoke(respondPayload);
  }

  /// <summary>
  /// True for any auth status other than FullyAuthorized.
  /// </summary>
  static bool Unauthorized(string action)
  {
    if (View.FacebookHelper.GetAuthStatus() != FacebookAuthStatus.FullyAuthorized)
    {
      return true;
    }
    return false;
  }
}
