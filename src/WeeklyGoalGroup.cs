/// <summary>
/// Goal group for the weekly interval, lasting 168 hours (7 × 24), with its own expiration and
/// goal-count keys.
/// </summary>
public class WeeklyGoalGroup : GoalGroup
{
  public WeeklyGoalGroup()
  {
  }

  // --- Public properties ---------------------------------------------------

  public override Model.GoalInterval Interval
  {
    get { return Model.GoalInterval.Weekly; }
  }

  public override int DurationInHours
  {
    get { return 168; }
  }

  // --- Protected properties ---------------------------------------------------

  protected override string ExpirationUserDataKey
  {
    get { return "weekly_goal_expiration"; }
  }

  protected override string GoalAmountSettingsKey
  {
    get { return "goals.weekly_amount"; }
  }

  protected override int StartIndex
  {
    // The start index is read from the daily goal count setting, not a weekly one.
    get { return SettingsStore.GetInt("goals.daily_amount"); }
  }
}
