/*
 * An opponent with a numeric Goal that picks a round move from the round type, the current
 * amounts, the question values and the move count.
 */
using UnityEngine;

public interface IRobot
{
	int Goal { get; }
	RoundAIMove DoMove(Game.Logic.RoundType roundType, int currentAmount, int[] questionValues, int numMoves, int highestEnemyAmount);
}
