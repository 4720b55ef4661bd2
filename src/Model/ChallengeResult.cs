/*
 * Records a finished challenge: winner and loser ids, titles and scores, plus its stage and
 * creation time. It sorts newest first.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
  public class ChallengeResult : IComparable {
    [JsonAlias("winner_fb_id", false)]
    public readonly string WinnerFbId;

    [JsonAlias("winner_equipped_title", false)]
    public readonly string WinnerEquippedTitle;

    [JsonAlias("loser_fb_id", false)]
    public readonly string LoserFbId;

    [JsonAlias("loser_equipped_title", false)]
    public readonly string LoserEquippedTitle;

    [JsonAlias("winner_score", false)]
    public readonly int WinnerScore;

    [JsonAlias("loser_score", false)]
    public readonly int LoserScore;

    [JsonAlias("stage_reference", false)]
    public readonly string StageReference;

    [JsonAlias("created_at", false)]
    public readonly DateTime CreatedAt;

    public ChallengeResult() { /* Needed for deserialization */ }
    /// <summary>
    /// The titles are not set by this constructor and stay null unless deserialization fills them.
    /// </summary>
    public ChallengeResult(string winnerFbId, string loserFbId, int winnerScore, int loserScore, string stageReference, DateTime createdAt) {
      this.WinnerFbId = winnerFbId;
      this.LoserFbId = loserFbId;
      this.WinnerScore = winnerScore;
      this.LoserScore = loserScore;
      this.CreatedAt = createdAt;
      this.StageReference = stageReference;
    }

    public string GetOpponentFbId(string playerFbId) {
      // Any id that is not the winner's, including one from neither player, gets the winner's id
      // back.
      return this.WinnerFbId == playerFbId ? this.LoserFbId : this.WinnerFbId;
    }

    public string GetOpponentTitle(string playerFbId) {
      // Uses the same winner test as GetOpponentFbId, so the two results always describe the same
      // player.
      return this.WinnerFbId == playerFbId ? this.LoserEquippedTitle : this.WinnerEquippedTitle;
    }

    public int CompareTo(object other) {
      ChallengeResult that = other as ChallengeResult;
      // The comparison is negated so that later CreatedAt values sort first; a result from today
      // sorts before one from yesterday. A non-ChallengeResult compares as equal.
      return that != null ? -this.CreatedAt.CompareTo(that.CreatedAt) : 0;
    }
  }
}
