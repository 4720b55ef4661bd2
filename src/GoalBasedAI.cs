/*
 * Opponent AI that plays toward a target final score. CreateAIForStage turns a stage's RTP
 * figures, average score and the player's win streak into a score band. CreateAI then draws a goal
 * from that band, followed by a first-round goal and a score to carry into the final round, each
 * bounded by simulated best-case round totals. One RoundAI per regular round receives those goals;
 * DoMove routes regular-round moves to them and computes the final-round wager here.
 */
using System;
using System.Linq;
using JeopardyException;
using Model;
using Utilities;
using LogicRoundType = Game.Logic.RoundType;

public class GoalBasedAI: IRobot
{
	private RoundAI jeopardyRound;
	private RoundAI doubleJeopardyRound;
	private int goal;
	/// <summary>
	/// One generator shared by every instance and by the static factory methods.
	/// </summary>
	private static System.Random rand = Gilbert.GetRand();
	
	public GoalBasedAI(int goal, int jeopardyGoal, int doubleJeopardyGoal, int questionsPerRound, int pointDoublersGiven = 0)
	{
		int maxPointDoublers = SettingsStore.GetInt("ai_max_point_doublers", 3);
		
		this.goal = goal;
		this.jeopardyRound = new RoundAI(0, jeopardyGoal, questionsPerRound, false, 0, 0);

		// The second-round RoundAI gets the first-round goal where the first round gets 0. Only
		// the second round receives point doublers: the configured maximum and the count already
		// given.
		this.doubleJeopardyRound = new RoundAI(jeopardyGoal, doubleJeopardyGoal, questionsPerRound, false, maxPointDoublers, pointDoublersGiven);
	}

	public int Goal
	{
		get
		{
			return this.goal;
		}
	}

	public static GoalBasedAI CreateAIForStage(Stage stage, int winStreak)
	{
		var stats = stage.Stats;
		var winStreakRtp = WinStreakRTP(winStreak);
		// Below the streak threshold WinStreakRTP returns 0, so the stage's average RTP stands; a
		// long streak can only raise it.
		float adjustedAverageRtp = Math.Max(winStreakRtp, stats.AverageRtp);
		int averageIdeal = CalculateIdealAIScore(adjustedAverageRtp, stage.Rtp, stats.AverageScore, stage);
		int wagerIncrement = SettingsStore.GetInt("wager_increment");
		float fluctuation = SettingsStore.GetFloat("ai_score_fluctuation_percent");
		// For example, an ideal of 10000 with fluctuation 0.1 gives 9000 and 11000 before rounding
		// to the wager increment. The next line keeps max from dropping below min.
		int min = (averageIdeal * (1f - fluctuation)).Ceiling(wagerIncrement);
		int max = (averageIdeal * (1f + fluctuation)).RemoveRemainder(wagerIncrement);
		max = Math.Max(max, min);
		var powerups = PowerUpStore.Get(stage);
		var availableDoublePointPowerups = powerups.FindAll(powerup => powerup.Type == PowerUpType.DoubleChance).Count;
		return CreateAI(stage.QuestionValues, stage.DoubleQuestionValues, min, max, availableDoublePointPowerups);
	}

	public static int CalculateIdealAIScore(float playerRtp, float stageRtp, float averageScore, Stage stage = null)
	{
		stage = stage ?? StageStore.FirstNonSpecialStage();
		
		float gameMax = CalculateGameMax(stage);
		float rtpDiff = playerRtp - stageRtp;

		double scaling;
		// At or below the stage RTP the base is a fixed setting. Above it, the base is game max
		// over average score raised to a configured power, so stages where players average far
		// below the max get a steeper curve.
		if (playerRtp <= stageRtp) {
			scaling = SettingsStore.GetFloat("ai_lose_dynamic_scaling_base");
		} else {
			float power = SettingsStore.GetFloat("ai_v2_score_power");
			float dynamicScalingBase = gameMax / Math.Max(averageScore, 1);
			scaling =  Math.Pow(dynamicScalingBase, power);
		}

		// For example, a base of 4 and an RTP difference of 0.5 give 2, doubling an average of
		// 3000 to 6000. A negative difference with a base above 1 lands below the average.
		var score = Math.Pow(scaling, rtpDiff);
		int averageIdealScore = (int) (averageScore * score);

		// The result is capped at a multiple of the larger of the average score and a floor
		// setting, and it never falls below 100.
		int minimumCap = (int) (SettingsStore.GetFloat("ai_v2_max_ai_score_multiplier") * Math.Max(averageScore, SettingsStore.GetFloat("ai_v2_min_average_score")));
		int cappedScore = Math.Min(averageIdealScore, minimumCap);
		
		return Math.Max(cappedScore, 100);
	}

	public static GoalBasedAI CreateAI(int[] jeopardyRoundQuestionValues, int[] doubleJeopardyRoundQuestionValues, int min, int max, int pointDoublersGiven)
	{
		var questionsPerRound = SettingsStore.GetInt("questions_per_round");
		var wagerIncrement = SettingsStore.GetInt("wager_increment");
		int jeopardyRoundMax = HandicapJeopardyRoundMax(jeopardyRoundQuestionValues, questionsPerRound);
		int doubleJeopardyRoundMax = HandicapDoubleJeopardyRoundMax(jeopardyRoundMax, doubleJeopardyRoundQuestionValues, questionsPerRound);
		var gameMax = CalculateHandicapGameMax(jeopardyRoundQuestionValues, doubleJeopardyRoundQuestionValues, questionsPerRound);

		// Random.Next excludes its upper bound and returns min when both bounds are equal. The
		// goal is then rounded to the wager increment and capped at the handicap game max.
		int goal = rand.Next(min, max).RoundTo(wagerIncrement);
		goal = Math.Min(gameMax, goal);

		// make sure AI has some wagering room based on goal via the final jeopardy
		int finalJeopardyMax = (SettingsStore.GetFloat("ai_final_jeopardy_max") * goal).RemoveRemainder(wagerIncrement);
		// For example, goal 10000 with max and min settings of 0.8 and 0.4 gives a max of 8000 (if
		// the second-round max allows it) and a min of 5000, because the min factor is never under
		// one half.
		finalJeopardyMax = Math.Min(finalJeopardyMax, doubleJeopardyRoundMax);
		float shortThreshold = Math.Max(0.5f, SettingsStore.GetFloat("ai_final_jeopardy_min"));
		int finalJeopardyMin = (goal * shortThreshold).Ceiling(wagerIncrement);
		finalJeopardyMax = Math.Max(finalJeopardyMax, finalJeopardyMin);

		// set jeopardyRound goal and make sure it's less than jeopardyRoundMax
		int minJeopardyGoal = JeopardyRoundRequirement(doubleJeopardyRoundQuestionValues, questionsPerRound, finalJeopardyMin, pointDoublersGiven);
		// The first-round floor is what the second round needs to reach finalJeopardyMin. It is
		// raised to at least a fraction of the goal, then capped at the first-round max.
		minJeopardyGoal = (Math.Max(minJeopardyGoal, goal * SettingsStore.GetFloat("ai_jeopardy_round_min"))).Ceiling(wagerIncrement);
		minJeopardyGoal = Math.Min(jeopardyRoundMax, minJeopardyGoal);
		
		int jeopardyRoundMaxThreshold = (SettingsStore.GetFloat("ai_jeopardy_round_max") * goal).RemoveRemainder(wagerIncrement);
		jeopardyRoundMaxThreshold = Math.Min(jeopardyRoundMaxThreshold, jeopardyRoundMax);
		jeopardyRoundMaxThreshold = Math.Max(minJeopardyGoal, jeopardyRoundMaxThreshold);
		int jeopardyGoal = rand.Next(minJeopardyGoal, jeopardyRoundMaxThreshold).RoundTo(wagerIncrement);

		// make sure double jeopardy + final jeopardy >= goal
		doubleJeopardyRoundMax = HandicapDoubleJeopardyRoundMax(jeopardyGoal, doubleJeopardyRoundQuestionValues, SettingsStore.GetInt("questions_per_round"));
		// Rechecked against the second-round max that follows from the chosen first-round goal,
		// and still kept at or above the minimum.
		finalJeopardyMax = Math.Min(finalJeopardyMax, doubleJeopardyRoundMax);
		finalJeopardyMax = Math.Max(finalJeopardyMax, finalJeopardyMin);

		// This is the total the AI aims to carry into the final round, not the amount gained in
		// the second round.
		int doubleJeopardyGoal = rand.Next(finalJeopardyMin, finalJeopardyMax).RoundTo(wagerIncrement);

		return new GoalBasedAI(goal, jeopardyGoal, doubleJeopardyGoal, questionsPerRound, pointDoublersGiven);
	}

	public static int CalculateGameMax(Stage stage)
	{
		return GoalBasedAI.CalculateGameMax(stage.QuestionValues, stage.DoubleQuestionValues, SettingsStore.GetInt("questions_per_round"));
	}
	
	public static int CalculateHandicapGameMax(Stage stage)
	{
		return GoalBasedAI.CalculateHandicapGameMax(stage.QuestionValues, stage.DoubleQuestionValues, SettingsStore.GetInt("questions_per_round"));
	}

	public static int CalculateGameMax(int[] jeopardyRoundQuestionValues, int[] doubleJeopardyRoundQuestionValues, int questionsPerRound)
	{
		// These fixed values (daily double at question 5, three doublers) differ from the handicap
		// versions, which read both from settings with defaults of 4 and 3.
		int lastQuestionForDailyDouble = 5;
		int pointDoublers = 3;

		// Jeopardy Round
		int jeopardyRoundMax = JeopardyRoundMax(jeopardyRoundQuestionValues, questionsPerRound, lastQuestionForDailyDouble);
		int gameMax = 2 * DoubleJeopardyRoundMax(jeopardyRoundMax, doubleJeopardyRoundQuestionValues, questionsPerRound, lastQuestionForDailyDouble, pointDoublers); // 2 because we've created an estimate

		return gameMax;
	}
	
	public static int CalculateHandicapGameMax(int[] jeopardyRoundQuestionValues, int[] doubleJeopardyRoundQuestionValues, int questionsPerRound)
	{
		int jeopardyRoundMax = HandicapJeopardyRoundMax(jeopardyRoundQuestionValues, questionsPerRound);
		int gameMax = 2 * HandicapDoubleJeopardyRoundMax(jeopardyRoundMax, doubleJeopardyRoundQuestionValues, questionsPerRound);
		
		return gameMax;
	}
	
	public static float WinStreakRTP(int winStreak)
	{
		int winStreakThreshold = SettingsStore.GetInt("ai_win_streak_threshold");

		if (winStreak < winStreakThreshold) {
			return 0;
		}
		
		// For example, threshold 3, base 0.9, delta 0.05 and a streak of 5 give 0.9 + 0.05 × 2 =
		// 1.0.
		int effectiveWinStreak = winStreak - winStreakThreshold;
		return SettingsStore.GetFloat ("ai_win_streak_rtp") + SettingsStore.GetFloat ("ai_win_streak_rtp_delta") * effectiveWinStreak;
	}
	
	public RoundAIMove DoMove(LogicRoundType roundType, int currentAmount, int[] questionValues, int numMoves, int highestEnemyAmount)
	{	
		switch (roundType) {
			case LogicRoundType.Jeopardy:
				return DoJeopardyMove(currentAmount, questionValues, numMoves);
			case LogicRoundType.DoubleJeopardy:
				return DoDoubleJeopardyMove(currentAmount, questionValues, numMoves);
			case LogicRoundType.FinalJeopardy:
				return DoFinalJeopardy(currentAmount, highestEnemyAmount);
			default:
				throw new Exception("Invalid round type.");
		}
	}
	
	/// <summary>
	/// Works backward from a second-round target to the lowest first-round score that can still
	/// reach it. Going from the last question to the first, it subtracts each question's value
	/// (twice for point-doubled questions) and halves the total at the daily double question. The
	/// result can be zero or negative when the target is small.
	/// </summary>
	private static int JeopardyRoundRequirement(int[] doubleJeopardyQuestionValues, int questionsPerRound, int doubleJeopardyGoal, int pointDoublers) 
	{	
		int minJeopardyRoundPoints = doubleJeopardyGoal;
		
		var aiMoves = AIMoves.Default;
		int lastQuestionForDailyDouble = SettingsStore.GetInt("ai_last_question_for_daily_double", 4);
		int qValuesIndex = aiMoves.Length - ((questionsPerRound - 1)/ aiMoves[0]) - 1;
		int catMoves = (questionsPerRound - 1) % aiMoves[0];
		int dailyDoublesLeft = pointDoublers;
		// Doublers go to the first non-daily-double questions, so a daily double among them pushes
		// the last doubled question one further. With the daily double at 2 and 3 doublers,
		// questions 1, 3 and 4 are doubled.
		if (lastQuestionForDailyDouble <= dailyDoublesLeft) {
			dailyDoublesLeft++;
		}
		
		if (catMoves == 0) {
			catMoves = aiMoves[0];
		} 
		
		for (int i = questionsPerRound; i > 0; i--) {
			if (i == lastQuestionForDailyDouble) {
				minJeopardyRoundPoints = minJeopardyRoundPoints/2;
				continue;
			}
			
			minJeopardyRoundPoints -= doubleJeopardyQuestionValues[qValuesIndex];
			if (i <= dailyDoublesLeft) {
				minJeopardyRoundPoints -= doubleJeopardyQuestionValues[qValuesIndex];
			}
			
			catMoves--;
			if (catMoves == 0) {
				qValuesIndex++;
				catMoves = aiMoves[qValuesIndex];
			}
		}

		return minJeopardyRoundPoints;
	}

	/// <summary>
	/// Best-case first-round total: each question takes the highest-value slot left in the AIMoves
	/// counts. At the daily double question the running total doubles and a slot is used without
	/// adding its value. For example, picks of 1000, 800, 800 and 600 reach 3200, and a daily
	/// double at 5 makes it 6400.
	/// </summary>
	private static int JeopardyRoundMax(int[] questionValues, int questionsPerRound, int lastQuestionForDailyDouble = 5) {
		int jeopardyRoundMax = 0;
		
		var aiMoves = AIMoves.Default;
		for (int i = 1; i <= questionsPerRound; i++) {
			if (i == lastQuestionForDailyDouble) {
				jeopardyRoundMax = jeopardyRoundMax*2; 
				aiMoves[aiMoves.FindNonZeroQuestionIndex()] -= 1;
				continue;
			}
			
			int highestIndex = aiMoves.HighestValue;
			aiMoves[highestIndex] -= 1;
			jeopardyRoundMax += questionValues[highestIndex];
		}
		
		return jeopardyRoundMax;
	}
	
	private static int HandicapJeopardyRoundMax(int[] questionValues, int questionsPerRound)
	{
		return JeopardyRoundMax (questionValues, questionsPerRound, SettingsStore.GetInt ("ai_last_question_for_daily_double", 4));
	}
	
	/// <summary>
	/// Same simulation for the second round, starting from the first-round score so that the daily
	/// double doubles it too. The first pointDoublers regular questions count twice.
	/// </summary>
	private static int DoubleJeopardyRoundMax(int jeopardyScore, int[] doubleJeopardyRoundQuestionValues, int questionsPerRound, int lastQuestionForDailyDouble = 5, int pointDoublers = 3)
	{
		int doubleJeopardyRoundMax = jeopardyScore;

		var aiMoves = AIMoves.Default;
		for (int i = 1; i <= questionsPerRound; i++) {
			if (i == lastQuestionForDailyDouble) {
				doubleJeopardyRoundMax = doubleJeopardyRoundMax*2; 
				aiMoves[aiMoves.FindNonZeroQuestionIndex()] -= 1;
				continue;
			}
			
			int highestIndex = aiMoves.HighestValue;
			aiMoves[highestIndex] -= 1;	
			doubleJeopardyRoundMax += doubleJeopardyRoundQuestionValues[highestIndex];
			if (pointDoublers > 0) {
				doubleJeopardyRoundMax += doubleJeopardyRoundQuestionValues[highestIndex];
				pointDoublers -= 1;
			}
		}
		
		return doubleJeopardyRoundMax;
	}
	
	private static int HandicapDoubleJeopardyRoundMax(int jeopardyScore, int[] doubleJeopardyRoundQuestionValues, int questionsPerRound)
	{
		int lastQuestionForDailyDouble = SettingsStore.GetInt ("ai_last_question_for_daily_double", 4);
		int pointDoublers = SettingsStore.GetInt("ai_max_point_doublers", 3);
		
		return DoubleJeopardyRoundMax(jeopardyScore, doubleJeopardyRoundQuestionValues, questionsPerRound, lastQuestionForDailyDouble, pointDoublers);
	}

	private RoundAIMove DoJeopardyMove(int currentAmount, int[] questionValues, int numMoves)
	{
		return jeopardyRound.DoMove (currentAmount, questionValues, numMoves);
	}

	private RoundAIMove DoDoubleJeopardyMove(int currentAmount, int[] questionValues, int numMoves)
	{
		return doubleJeopardyRound.DoMove(currentAmount, questionValues, numMoves);
	}

	private RoundAIMove DoFinalJeopardy(int currentAmount, int highestEnemyAmount)
	{
		int wagerIncrement = SettingsStore.GetInt("wager_increment");

		// Far ahead: with current 10000, rival 3000 and increment 200, group is 19 and the wager
		// falls between -3800 and 3600 in steps of 200, with zero becoming 200. Even the lowest
		// wager keeps the score above twice the rival's.
		if (currentAmount > highestEnemyAmount * 2) {
			int group = (currentAmount - highestEnemyAmount * 2) / wagerIncrement - 1;
			int wager = (rand.Next(-group, group)) * wagerIncrement;
			
			if (wager == 0) {
				wager = wagerIncrement;
			}
			
			return new RoundAIMove(wager, false, false, default(AIMoves));
		} else if (Math.Abs(goal - currentAmount) <= currentAmount) {
			return new RoundAIMove(this.goal - currentAmount, false, false, default(AIMoves));
		} else {
			throw new GoalAIException("Could not reach the goal after final jeopardy.");
	    }
	}
}
