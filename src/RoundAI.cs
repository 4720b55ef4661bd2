/*
 * Drives a computer opponent whose score must land exactly on a goal after a set number of
 * questions. IsGoalReachable is a depth-first search over regular, point-doubler and daily double
 * moves, tracking how many questions remain in each value tier through Utilities.AIMoves. DoMove
 * rolls for a daily double or a pass, then picks among moves that keep the goal reachable,
 * preferring scores near a straight line from start to goal. Each chosen move updates
 * remainingQuestions, usedDailyDouble and the doubler counts, so each call builds on the last.
 */
using System.Linq;
using System;
using System.Collections.Generic;

/// <summary>
/// One candidate turn: the score change it causes, which special options it spent, and the question
/// counts left after it.
/// </summary>
public struct RoundAIMove
{
	public readonly int ScoreChange;
	public readonly bool UsedDailyDouble;
	public readonly bool UsedPointDoubler;
	public readonly bool Passed;

	public readonly Utilities.AIMoves RemainingQuestions;

	public RoundAIMove(Utilities.AIMoves remainingQuestions)
	{
		this.ScoreChange = 0;
		this.UsedDailyDouble = false;
		this.UsedPointDoubler = false;
		this.Passed = true;
		this.RemainingQuestions = remainingQuestions;
	}

	public RoundAIMove(int scoreChange, bool usedDailyDouble = false, bool usedPointDoubler = false, Utilities.AIMoves remainingQuestions = default(Utilities.AIMoves))
	{
		this.ScoreChange = scoreChange;
		this.UsedDailyDouble = usedDailyDouble;
		this.UsedPointDoubler = usedPointDoubler;
		this.Passed = false;
		this.RemainingQuestions = remainingQuestions;
	}

	/// <summary>
	/// Undoes only the doubler and drops the sign: a doubled wrong answer of -800 gives 400, while
	/// a daily double wager is returned as is.
	/// </summary>
	public int ScoreChangeBeforeMultipliers
	{
		get
		{
			int doublerMultipler = this.UsedPointDoubler ? 2 : 1;
			return Math.Abs(this.ScoreChange / doublerMultipler);
		}
	}
}

public class RoundAI
{
	private readonly int start;
	private readonly int goal;
	private readonly int totalMoves;
	private bool usedDailyDouble;
	private int doublersLeft;
	/// <summary>
	/// Doublers that may be mixed into ordinary move choices, capped at maxDoublers.
	/// </summary>
	private int naturalDoublersLeft;
	/// <summary>
	/// Daily doubles are allowed only while more than this many moves remain; 20 moves with the
	/// default setting of 4 gives 16.
	/// </summary>
	private int dailyDoubleCutoff;

	private System.Random rand = Gilbert.GetRand();

	private Utilities.AIMoves remainingQuestions = Utilities.AIMoves.Default;

	public RoundAI(int start, int goal, int totalMoves, bool usedDailyDouble = false, int maxDoublers = 0, int naturalDoublers = 0)
	{
		this.start = start;
		this.goal = goal;
		this.totalMoves = totalMoves;
		this.usedDailyDouble = usedDailyDouble;
		this.doublersLeft = maxDoublers;
		this.naturalDoublersLeft = Math.Min(naturalDoublers, maxDoublers);
		this.dailyDoubleCutoff = totalMoves - SettingsStore.GetInt("ai_last_question_for_daily_double", 4);
	}

	/// <summary>
	/// Reports whether some sequence of numMoves moves from startingAmount lands exactly on target,
	/// trying doublers, then daily doubles, then regular questions, and stopping at the first
	/// success.
	/// </summary>
	public static bool IsGoalReachable(int[] questionValues,
										Utilities.AIMoves remainingQuestions,
										int startingAmount,
										int target,
										int numMoves,
										bool alreadyUsedDailyDouble,
										int doublersLeft,
										int dailyDoubleCutoff = 1)
	{
		if (numMoves == 0)
		{
			return startingAmount == target;
		}

		// While a daily double is unused and still allowed by the cutoff, a positive target
		// already met or passed is taken as reachable without searching.
		if (startingAmount >= target && !alreadyUsedDailyDouble && numMoves > dailyDoubleCutoff && target > 0)
		{
			return true;
		}

		// After the daily double, the gap must not exceed questionValues[2] times moves plus
		// doublers left; with 200, 400, 600, three moves and one doubler the reach is 2400, so a
		// gap of 3000 prunes this branch.
		if (alreadyUsedDailyDouble && Math.Abs(startingAmount - target) > questionValues[2] * (numMoves + doublersLeft))
		{
			return false;
		}

		if (startingAmount == target)
		{
			return true;
		}

		// Recursion
		// DOUBLERS
		if (doublersLeft > 0)
		{
			foreach (var move in DoublerMoves(questionValues, remainingQuestions))
			{
				if (IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, target, numMoves - 1, alreadyUsedDailyDouble, doublersLeft - 1, dailyDoubleCutoff))
				{
					return true;
				}
			}
		}

		// DAILY DOUBLE
		if (!alreadyUsedDailyDouble && numMoves > dailyDoubleCutoff)
		{
			foreach (var move in DailyDoubleMoves(questionValues, startingAmount, remainingQuestions))
			{
				if (IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, target, numMoves - 1, true, doublersLeft, dailyDoubleCutoff))
				{
					return true;
				}
			}
		}

		// REGULAR QUESTIONS
		foreach (var move in RegularMoves(questionValues, remainingQuestions))
		{
			if (IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, target, numMoves - 1, alreadyUsedDailyDouble, doublersLeft, dailyDoubleCutoff))
			{
				return true;
			}

		}

		return false;
	}

	public RoundAIMove DoMove(int startingAmount, int[] questionValues, int numMoves)
	{
		// The daily double chance is 1 over the remaining question count, but if the goal cannot
		// be reached without a daily double it rises to 1 over the moves left above the cutoff: 18
		// moves with cutoff 16 gives one half.
		int dailyDoubleChanceDivisor = this.remainingQuestions.Remaining;
		if (!this.usedDailyDouble && !RoundAI.IsGoalReachable(questionValues, this.remainingQuestions, startingAmount, this.goal, numMoves, true, this.doublersLeft, this.dailyDoubleCutoff))
		{
			dailyDoubleChanceDivisor = Math.Max(numMoves - this.dailyDoubleCutoff, 1);
		}
		
		float chance = 1 / (float)dailyDoubleChanceDivisor;
		bool willPass = this.rand.NextDouble() < chance;
		
		if (!this.usedDailyDouble && willPass)
		{
			RoundAIMove? ddMove = TryDailyDouble(startingAmount, questionValues, numMoves);
			if (ddMove.HasValue)
			{
				return ddMove.Value;
			}
		}

		// A separate roll lets the AI pass voluntarily, but only a pass that keeps the goal
		// reachable is taken.
		float artificialPassChance = SettingsStore.GetFloat("ai_pass_chance");
		bool willTryPass = this.rand.NextDouble() < artificialPassChance;
		if (willTryPass)
		{
			RoundAIMove? passMove = TryPassMove(startingAmount, questionValues, numMoves);
			if (passMove.HasValue)
			{
				return passMove.Value;
			}
		}

		// Fallback order: regular moves with any natural doublers, then a pass, then a daily
		// double, then doublers alone.
		RoundAIMove? regularMove = TryRegularMove(startingAmount, questionValues, numMoves);
		if (regularMove.HasValue)
		{
			return regularMove.Value;
		}
		RoundAIMove? passMove2 = TryPassMove(startingAmount, questionValues, numMoves);
		if (passMove2.HasValue)
		{
			return passMove2.Value;
		}
		if (!this.usedDailyDouble)
		{
			RoundAIMove? ddMove = TryDailyDouble(startingAmount, questionValues, numMoves);
			if (ddMove.HasValue)
			{
				return ddMove.Value;
			}
		}
		if (this.doublersLeft > 0)
		{
			RoundAIMove? doublerMove = TryOnlyDoublerMove(startingAmount, questionValues, numMoves);
			if (doublerMove.HasValue)
			{
				return doublerMove.Value;
			}
		}

		// No option keeps the goal reachable: the situation is recorded as a custom exception and
		// one question is spent with no score change.
		String debugString = "Could not get to " + goal + " with " + numMoves + " moves remaining, " + 
						     "starting from " + startingAmount + " with question values: " +
						     questionValues[0] + ", " + questionValues[1] + ", " + questionValues[2];
		Fabric.Crashlytics.Crashlytics.RecordCustomException("GoalAICouldNotFindMove", debugString, StackTraceHelper.GetStackTraceString(2));
		this.remainingQuestions = this.remainingQuestions.DecrementNonZeroQuestionIndex();
		return new RoundAIMove(0, false, false, this.remainingQuestions);
	}

	/// <summary>
	/// Each tier with questions left yields a correct and a wrong answer for its value, both
	/// consuming one question from that tier.
	/// </summary>
	private static IEnumerable<RoundAIMove> RegularMoves(int[] questionValues, Utilities.AIMoves remaining)
	{
		for (int idx = 0; idx < questionValues.Length; idx++)
		{
			if (remaining[idx] == 0)
			{
				continue;
			}

			Utilities.AIMoves newQuestionsRemaining = remaining.Decrement(idx);
			int questionValue = questionValues[idx];
			yield return new RoundAIMove(questionValue, false, false, newQuestionsRemaining);
			yield return new RoundAIMove(-questionValue, false, false, newQuestionsRemaining);
		}
	}

	private static IEnumerable<RoundAIMove> DoublerMoves(int[] questionValues, 
		Utilities.AIMoves remaining)
	{
		// Highest tier first, so the search tries the largest doubled swings before smaller ones.
		for (int idx = questionValues.Length - 1; idx >= 0; idx--)
		{
			if (remaining[idx] == 0)
			{
				continue;
			}

			Utilities.AIMoves newQuestionsRemaining = remaining.Decrement(idx);
			int questionValue = questionValues[idx] * 2;
			yield return new RoundAIMove(questionValue, false, true, newQuestionsRemaining);
			yield return new RoundAIMove(-questionValue, false, true, newQuestionsRemaining);
		}
	}

	private static IEnumerable<RoundAIMove> PassMoves(int[] questionValues, 
		Utilities.AIMoves remaining)
	{
		for (int idx = 0; idx < questionValues.Length; idx++)
		{
			if (remaining[idx] == 0)
			{
				continue;
			}
			Utilities.AIMoves newQuestionsRemaining = remaining.Decrement(idx);

			yield return new RoundAIMove(newQuestionsRemaining);	
		}
	}

	private static IEnumerable<RoundAIMove> DailyDoubleMoves(int[] questionValues, int startingAmount, 
		Utilities.AIMoves remaining)
	{
		int wagerIncrement = SettingsStore.GetInt("wager_increment");
		// Wagers run from the larger of the top question value and the current score down by the
		// increment: top 600, score 350 and increment 100 give 600, 500 down to 100, each as a win
		// and a loss.
		int maxWager = Math.Max(questionValues[questionValues.Length - 1], startingAmount);
		for (int idx = 0; idx < questionValues.Length; idx++)
		{
			if (remaining[idx] == 0)
			{
				continue;
			}

			Utilities.AIMoves newQuestionsRemaining = remaining.Decrement(idx);

			for (int wager = maxWager; wager >= wagerIncrement; wager -= wagerIncrement)
			{
				yield return new RoundAIMove(wager, true, false, newQuestionsRemaining);
				yield return new RoundAIMove(-wager, true, false, newQuestionsRemaining);
			}
		}
	}

	/// <summary>
	/// Returns a random pick from the first non-empty list in priority order, or null when all are
	/// empty.
	/// </summary>
	private static RoundAIMove? SelectMove(
		List<RoundAIMove> first,
		List<RoundAIMove> second,
		List<RoundAIMove> third = null,
		List<RoundAIMove> fourth = null)
	{
		if (first != null && first.Count > 0)
		{
			return first.PickOne();
		}
		if (second != null && second.Count > 0)
		{
			return second.PickOne();
		}
		if (third != null && third.Count > 0)
		{
			return third.PickOne();
		}
		if (fourth != null && fourth.Count > 0)
		{
			return fourth.PickOne();
		}
		return null;
	}

	private bool IsAmountTrendy(int remainingMoves, int proposedScore, int[] questionValues)
	{
		// Expected score moves in a straight line from start to goal; the step is integer-divided
		// first, so start 0 and goal 5000 over 20 moves is 250 per move, and 5 moves in gives
		// 1250.
		int expected = this.start + (this.goal - this.start) / this.totalMoves * (this.totalMoves - remainingMoves);
		float trend_upper = SettingsStore.GetFloat("ai_trend_upperbound");
		float trend_lower = SettingsStore.GetFloat("ai_trend_lowerbound");
		// The band is widened to at least one lowest question value above and one second-tier
		// value below: with bounds 1.2 and 0.8 and values 200 and 400, expected 1250 gives 850 to
		// 1500.
		int upperBound = Math.Max((int)(expected * trend_upper), expected + questionValues[0]);
		int lowerBound = Math.Min((int)(expected * trend_lower), expected - questionValues[1]);
		bool isTrendy = proposedScore >= lowerBound && proposedScore <= upperBound;
		return isTrendy;
	}

	private RoundAIMove? TryMoves(int startingAmount, 
		int[] questionValues, 
		int numMoves, 
		IEnumerable<RoundAIMove> moves)
	{
		List<RoundAIMove> trendyNewList = new List<RoundAIMove>();
		List<RoundAIMove> trendyOldList = new List<RoundAIMove>();
		List<RoundAIMove> notTrendyNewList = new List<RoundAIMove>();
		List<RoundAIMove> notTrendyOldList = new List<RoundAIMove>();
		// Moves that break reachability are dropped; the rest are sorted by whether they stay near
		// the trend and whether they need the daily double.
		foreach (var move in moves)
		{
			int doublersLeftAfterMove = move.UsedPointDoubler ? this.doublersLeft - 1 : this.doublersLeft;
			if (!RoundAI.IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, this.goal, numMoves - 1, this.usedDailyDouble, doublersLeftAfterMove, this.dailyDoubleCutoff))
			{
				continue;
			}
			bool isTrendy = this.IsAmountTrendy(numMoves - 1, startingAmount + move.ScoreChange, questionValues);
			// A move is new when the goal is reachable after it only by spending the daily double;
			// once that is used this is never true.
			bool isNew = !this.usedDailyDouble && !RoundAI.IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, this.goal, numMoves - 1, true, doublersLeftAfterMove, this.dailyDoubleCutoff);
			if (isTrendy && !isNew)
			{
				trendyOldList.Add(move);
			}
			else if (!isNew) 
			{
				notTrendyOldList.Add(move);
			}
			else if (isTrendy)
			{
				trendyNewList.Add(move);
			}
			else
			{
				notTrendyNewList.Add(move);
			}
		}

		// Preference: trendy moves not needing the daily double, then other such moves, then
		// trendy and finally other moves that need it.
		RoundAIMove? selected = RoundAI.SelectMove(trendyOldList, notTrendyOldList, trendyNewList, notTrendyNewList);
		if (selected.HasValue)
		{
			// State changes only for the chosen move; both doubler counters drop when it used a
			// doubler.
			this.remainingQuestions = selected.Value.RemainingQuestions;
			if (selected.Value.UsedPointDoubler)
			{
				this.doublersLeft--;
				this.naturalDoublersLeft--;
			}
			return selected.Value;
		}
		return null;
	}

	private RoundAIMove? TryRegularMove(int startingAmount, int[] questionValues, int numMoves)
	{
		IEnumerable<RoundAIMove> moves = RoundAI.RegularMoves(questionValues, this.remainingQuestions);
		// Doubler moves join the ordinary choices only while natural doublers remain.
		if (this.naturalDoublersLeft > 0)
		{
			moves = moves.Concat(RoundAI.DoublerMoves(questionValues, this.remainingQuestions));
		}
		return this.TryMoves(startingAmount, questionValues, numMoves, moves);
	}

	private RoundAIMove? TryOnlyDoublerMove(int startingAmount, int[] questionValues, int numMoves)
	{
		IEnumerable<RoundAIMove> moves = RoundAI.DoublerMoves(questionValues, this.remainingQuestions);
		return this.TryMoves(startingAmount, questionValues, numMoves, moves);
	}

	private RoundAIMove? TryPassMove(int startingAmount, int[] questionValues, int numMoves)
	{
		IEnumerable<RoundAIMove> passMove = RoundAI.PassMoves(questionValues, this.remainingQuestions);
		return this.TryMoves(startingAmount, questionValues, numMoves, passMove);
	}

	private RoundAIMove? TryDailyDouble(int startingAmount, int[] questionValues, int numMoves)
	{
		if (numMoves <= this.dailyDoubleCutoff)
		{
			return null;
		}

		List<RoundAIMove> reachableList = new List<RoundAIMove>();
		List<RoundAIMove> trendyList = new List<RoundAIMove>();
		foreach (var move in RoundAI.DailyDoubleMoves(questionValues, startingAmount, this.remainingQuestions))
		{
			// Reachability is checked with the daily double marked as spent, since this move
			// spends it.
			if (!RoundAI.IsGoalReachable(questionValues, move.RemainingQuestions, startingAmount + move.ScoreChange, this.goal, numMoves - 1, true, this.doublersLeft, this.dailyDoubleCutoff))
			{
				continue;
			}
			reachableList.Add(move);
			if (this.IsAmountTrendy(numMoves - 1, startingAmount + move.ScoreChange, questionValues))
			{
				trendyList.Add(move);
			}
		}

		RoundAIMove? selected = RoundAI.SelectMove(trendyList, reachableList);
		if (selected.HasValue)
		{
			this.usedDailyDouble = true;
			this.remainingQuestions = selected.Value.RemainingQuestions;
			return selected.Value;
		}

		return null;
	}

}
