/*
 * Fetches another player's profile from the server and reports the outcome through static events.
 * LoadProfile sends a "PlayerProfile" request keyed by Facebook ID or by user ID. The parsed reply
 * arrives through the network listener that the static constructor registers, is kept as
 * PreviousLoadPayload and is passed to ProfileLoadSuccessEvent. An HTTP failure, a timeout and the
 * failure message each raise ProfileLoadFailEvent. OnAvatarClicked is a separate relay that lets
 * UI code announce which player was tapped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RaltaRa;
using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// Deserialization target for a profile reply; each JsonAlias maps a snake_case JSON key onto the
  /// property below it.
  /// </summary>
  public class PlayerProfilePayload
  {
    [JsonAlias("name")]
    public string Name { get; set;}
    [JsonAlias("number_of_games_completed")]
    public string NumGamesCompleted { get; set;}
    [JsonAlias("longest_win_streak")]
    public string LongestWinStreak { get; set;}
    [JsonAlias("best_score")]
    public string BestScore { get; set;}
    [JsonAlias("equipped_title")]
    public string EquippedTitle {get; set;}
    [JsonAlias("all_time_leaderboard_score")]
    public long AllTimeLeaderboardScore { get; set;}

    [JsonAlias("facebook_id")]
    public string FacebookID { get; set; }

    [JsonAlias("num_challenges_won")]
    public int NumChallengesWon { get; set; }

    /// <summary>
    /// Keys and values both arrive as strings and are left unparsed here.
    /// </summary>
    [JsonAlias("subject_stats")]
    public Dictionary<string, string> SubjectStats { get; set; }
  }
}

public static class PlayerProfileManager
{
  public static event Action<PlayerIdentifier> OnAvatarClicked;

  public static event Action<Model.PlayerProfilePayload> ProfileLoadSuccessEvent;
  public static event Action ProfileLoadFailEvent;

  public static Model.PlayerProfilePayload PreviousLoadPayload { get; private set; }

  /// <summary>
  /// Does nothing; subscribers hear of a loaded profile only from HandleProfileLoadSuccess, through
  /// the network listener.
  /// </summary>
  private static Action<HTTPResponse> success = delegate {};
  private static Action<HTTPResponse> failure = (HTTPResponse response) =>
  {
    ProfileLoadFailEvent.SafeInvoke();
  };
  private static Action timeout = () =>
  {
    ProfileLoadFailEvent.SafeInvoke();
  };

  /// <summary>
  /// Runs once, before the class is first used, so the listeners are in place before any
  /// LoadProfile request goes out.
  /// </summary>
  static PlayerProfileManager()
  {
    NetworkManager.AddListener("PlayerProfileLoadSuccess", HandleProfileLoadSuccess);
    NetworkManager.AddListener("PlayerProfileLoadFailure", HandleProfileLoadFailure);
  }

  public static void LoadProfile(string facebookID)
  {
    // Caching the load so we don't make another request if the user just left
    // the profile and tapped on the same avater
    if(PreviousLoadPayload != null && string.Equals(PreviousLoadPayload.FacebookID, facebookID))
    {
      ProfileLoadSuccessEvent.SafeInvoke(PreviousLoadPayload);
      return;
    }

    Dictionary<string, object> data = new Dictionary<string, object>
    {
      { "facebook_id", facebookID }
    };

    NetworkManager.SendObject(
      "PlayerProfile",
      data,
      success,
      failure,
      timeout);
  }

  /// <summary>
  /// Unlike the Facebook ID overload, this never serves the cached payload, yet its reply still
  /// replaces PreviousLoadPayload.
  /// </summary>
  public static void LoadProfile(int userID)
  {
    Dictionary<string, object> data = new Dictionary<string, object>
    {
      { "user_id", userID }
    };

    NetworkManager.SendObject(
      "PlayerProfile",
      data,
      success,
      failure,
      timeout);
  }

  public static void InvokeOnAvatarClickedEvent(PlayerIdentifier identifier)
  {
    if(OnAvatarClicked != null)
    {
      OnAvatarClicked(identifier);
    }
  }

  private static void HandleProfileLoadSuccess(NetworkDataEvent networkDataEvent)
  {
    Model.PlayerProfilePayload profilePayload =
        networkDataEvent.ToObject<Model.PlayerProfilePayload>();

    // Stored before the event fires, so a handler that reads PreviousLoadPayload sees the new
    // payload.
    PreviousLoadPayload = profilePayload;
    ProfileLoadSuccessEvent.SafeInvoke(profilePayload);
  }

  private static void HandleProfileLoadFailure(NetworkDataEvent networkDataEvent)
  {
    ProfileLoadFailEvent.SafeInvoke();
  }
}
