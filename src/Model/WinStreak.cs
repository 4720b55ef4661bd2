using RaltaRa.LitJson;

namespace Model
{
  /// <summary>
  /// One win-streak tier of the reference data: the streak length and what saving a lost streak
  /// of that length costs in hard currency.
  /// </summary>
  public class WinStreak
  {
    [JsonAlias("wins", false)]
    public readonly int Wins;

    [JsonAlias("saver_cost", false)]
    public readonly int SaverCost;

    public WinStreak() { /* Needed for deserialization */ }
  }
}
