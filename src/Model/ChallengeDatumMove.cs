/*
 * Holds one recorded move: the points gained or lost and whether it was a Daily Double or used a
 * point doubler. ChallengePlaybackAI replays these moves in order.
 */
using RaltaRa.LitJson;

namespace Model {
  public class ChallengeDatumMove {
    [JsonAlias("point_delta", false)]
    public readonly int PointDelta;

    [JsonAlias("daily_double", false)]
    public readonly bool DailyDouble;

    [JsonAlias("point_doubler", false)]
    public readonly bool PointDoubler;

    public ChallengeDatumMove() { /* Needed for deserialization */ }
    public ChallengeDatumMove(int pointDelta, bool dailyDouble, bool pointDoubler) {
      this.PointDelta = pointDelta;
      this.DailyDouble = dailyDouble;
      this.PointDoubler = pointDoubler;
    }
  }
}
