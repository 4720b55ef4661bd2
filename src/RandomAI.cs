/*
 * Produces random AI moves: a random wager in Final Jeopardy, and otherwise a clue value whose
 * sign is set by a draw against the configured correct-answer probability. Goal is fixed at -1,
 * and numMoves and highestEnemyAmount are not used.
 */
using System;

public class RandomAI : IRobot
{
    private static readonly Random Rand = Talrerix.GetRand();

    public int Goal { get { return -1; } }

    public RandomAI()
    {
    }

    public RoundAIMove DoMove(Game.Logic.RoundType roundType, int currentAmount, int[] questionValues, int numMoves, int highestEnemyAmount)
    {
        if (roundType == Game.Logic.RoundType.FinalJeopardy)
        {
            return new RoundAIMove(DoFinalJeopardy(currentAmount));
        }
        else
        {
            return new RoundAIMove(AnswerRandomly(questionValues));
        }
    }

    private int DoFinalJeopardy(int currentAmount)
    {
        if (currentAmount <= 0)
        {
            return 0;
        }

        int wagerIncrement = SettingsStore.GetInt("wager_increment");
        int wagerMultiplierGoal = currentAmount / wagerIncrement;
        // Random.Next excludes its upper bound, so with 1000 held and an increment of 100 the
        // wager ranges from -1000 to 900 in steps of 100. Holdings below one increment give a
        // range of 0 to 0, and the result is 0.
        int wager = Rand.Next(-wagerMultiplierGoal, wagerMultiplierGoal) * wagerIncrement;

        int finalJeopardyMinimumWager = SettingsStore.GetInt("minimum_wager_amount");
        // A small wager, including a negative one, is raised to the positive minimum when the
        // holdings cover it.
        if (Math.Abs(wager) < finalJeopardyMinimumWager && currentAmount >= finalJeopardyMinimumWager)
        {
            wager = finalJeopardyMinimumWager;
        }

        return wager;
    }

    private int AnswerRandomly(int[] questionValues)
    {
        int index = Rand.Next(questionValues.Length - 1);

        // A positive return represents a correct answer worth that value; a negative return
        // represents a miss costing it.
        if (Rand.NextDouble() < SettingsStore.GetFloat("player_ai_correct_answer_probability"))
        {
            return questionValues[index];
        }
        return -questionValues[index];
    }
}
