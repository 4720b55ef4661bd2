namespace Model
{
  /// <summary>
  /// How long a goal runs. Daily must stay 0: the goals view tells daily goals by that number.
  /// Unknown is a goal whose length is given in hours by its Duration.
  /// </summary>
  public enum GoalInterval
  {
    Daily = 0,
    Weekly = 1,
    Unknown = 2
  }
}
