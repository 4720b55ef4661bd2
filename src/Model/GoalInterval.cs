namespace Model
{
  /// <summary>
  /// How long a goal runs.
  /// Unknown is a goal whose length is given in hours by its Duration.
  /// </summary>
  public enum GoalInterval
  {
    Daily = 0,
    Weekly = 1,
    Unknown = 2
  }
}
