/*
 * Exception with two forms: a plain message, or a message built from the goal range, the two
 * subgoals and the overall goal passed in.
 */
using System;
namespace JeopardyException
{
public class GoalAIException : Exception {
  public GoalAIException(string message) : base(message) { /* no-op */ }

  public GoalAIException(int minGoal, int maxGoal, int jeopardyGoal, int doubleJeopardyGoal, int overallGoal) : base("Could not generate a valid goal for the AI in range: " + minGoal + ", " + maxGoal + ".\n" + "Ended up with subgoals of " + jeopardyGoal + " and " + doubleJeopardyGoal + ", and an overall goal of " + overallGoal) { /* no-op */ }
}
}
