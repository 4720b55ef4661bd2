/*
 * Holds the scores and equipped titles of the two players in a past challenge, keyed by their ids.
 */
using RaltaRa.LitJson;

namespace Model {
  public class ChallengeHistory {
    [JsonAlias("player_1_fb_id", false)]
    public readonly string Player1FbId;

    [JsonAlias("player_2_fb_id", false)]
    public readonly string Player2FbId;

    [JsonAlias("player_1_score", false)]
    public readonly int Player1Score;

    [JsonAlias("player_2_score", false)]
    public readonly int Player2Score;

    [JsonAlias("player_1_equipped_title", false)]
    public readonly string Player1EquippedTitle;

    [JsonAlias("player_2_equipped_title", false)]
    public readonly string Player2EquippedTitle;

    public ChallengeHistory() { /* Needed for deserialization */ }

    /// <summary>
    /// The id is checked against player 1 first, so player 1's score wins if both ids match. An id
    /// that matches neither player returns -1.
    /// </summary>
    public int GetScore(string facebookId) {
      if (Player1FbId == facebookId) return Player1Score;
      if (Player2FbId == facebookId) return Player2Score;
      return -1;
    }
  }
}
