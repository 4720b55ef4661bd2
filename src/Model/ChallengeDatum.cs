/*
 * Holds the content of a recorded challenge game: the categories and their questions, the moves
 * ChallengePlaybackAI replays, the final score, the stage, an expiration time and the packs needed
 * to play it.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
  public class ChallengeDatum {
    [JsonAlias("content", false)]
    public readonly ChallengeDatumCategory[] Content;

    [JsonAlias("moves", false)]
    public readonly ChallengeDatumMove[] Moves;

    [JsonAlias("final_score", false)]
    public readonly int FinalScore;

    [JsonAlias("stage_reference", false)]
    public readonly string StageReference;

    [JsonAlias("expiration", false)]
    public readonly DateTime Expiration;

    [JsonAlias("required_packs", false)]
    public readonly ChallengePack[] RequiredPacks;

    public ChallengeDatum() { /* Needed for deserialization */ }
    /// <summary>
    /// The defaults give null arrays, a zero score, stage "stg_000" and DateTime.MinValue as the
    /// expiration, so callers that skip an argument get these values.
    /// </summary>
    public ChallengeDatum(ChallengeDatumCategory[] content = null, ChallengeDatumMove[] moves = null, int finalScore = 0, string stageReference="stg_000", DateTime expiration = default(DateTime), ChallengePack[] requiredPacks = null) {
      this.Content = content;
      this.Moves = moves;
      this.FinalScore = finalScore;
      this.Expiration = expiration;
      this.RequiredPacks = requiredPacks;
      this.StageReference = stageReference;
    }
  }
}
