/*
 * Score range for a tournament bucket, read from JSON or built from two bounds.
 */
using RaltaRa.LitJson;


namespace Model
{
  public class TournamentBucket
  {
    [JsonAlias ("tournament_reference", false)]
    public readonly string TournamentReference;

    [JsonAlias ("reference", false)]
    public readonly string Reference;

    [JsonAlias ("min_score", false)]
    public readonly int MinScore;

    [JsonAlias ("max_score", false)]
    public readonly int MaxScore;

    public TournamentBucket ()
    {
    }

    public TournamentBucket (int minScore, int maxScore)
    {
      MinScore = minScore;
      MaxScore = maxScore;
    }

    public bool Contains (int score)
    {
      // Inclusive at both ends: 100 to 199 admits 199 but not 200.
      return MinScore <= score && score <= MaxScore;
    }
  }
}
