/*
 * Replays a recorded challenge opponent as an AI, one stored move per DoMove call, with the
 * recorded final score as its Goal. Once the moves run out, it returns an empty move outside Final
 * Jeopardy and a zero, flag-free wager in Final Jeopardy.
 */
using Model;
using Utilities;

// ChallengeDatumMove -> AIMove -> RoundAIMove
public class ChallengePlaybackAI : IRobot {
  private ChallengeDatumMove[] moves;
  private int movesMade;
  private int finalScore;

  public ChallengePlaybackAI(ChallengeDatumMove[] moves, int finalScore) {
    this.moves = moves;
    this.finalScore = finalScore;
  }

  public int Goal { get { return this.finalScore; } }

  public RoundAIMove DoMove(Game.Logic.RoundType roundType, int currentAmount, int[] questionValues, int numMoves, int highestEnemyAmount) {
    if (movesMade >= moves.Length)
      return roundType != Game.Logic.RoundType.FinalJeopardy
             ? new RoundAIMove(default(AIMoves))
             : new RoundAIMove(0, false, false);

    var move = moves[movesMade++];
    // A zero delta with no Daily Double outside Final Jeopardy is replayed as an empty move rather
    // than a zero-point answer.
    if (move.PointDelta == 0 && !move.DailyDouble && roundType != Game.Logic.RoundType.FinalJeopardy)
      return new RoundAIMove(default(AIMoves));
    return new RoundAIMove(move.PointDelta, move.DailyDouble, move.PointDoubler);
  }
}
