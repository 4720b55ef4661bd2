/*
 * Holds one leaderboard's entries around a user before and after a game, and decides whether the
 * change is worth showing. A change counts only if the user is in the after list of at least two
 * entries and has a better rank than before. A user with no earlier list counts as newly ranked.
 */
namespace View
{
  public class VisibleRankChange
  {
    public readonly Model.Leaderboard Leaderboard;
    public readonly Model.LeaderboardEntry[] SurroundingBefore;
    public readonly Model.LeaderboardEntry[] SurroundingAfter;
    public readonly string StageName;

    public VisibleRankChange(Model.Leaderboard leaderboard, Model.LeaderboardEntry[] before, Model.LeaderboardEntry[] after, string stageName){
      this.Leaderboard = leaderboard;
      this.SurroundingBefore = before;
      this.SurroundingAfter = after;
      this.StageName = stageName;
    }

		/// <summary>
		/// Lower rank numbers are better. For example, before 12 and after 9 gives true, while an
		/// equal rank gives false.
		/// </summary>
		public bool IsInterestingRankChange(int userId)
		{
      if(InvalidRankChange(userId))
      {
        return false;
      }
  
      // With no earlier entries the change counts as new, so no comparison is needed.
      if(SurroundingBefore == null || SurroundingBefore.Length == 0)
      {
        return true;
      }
  
      var userBefore = SurroundingBefore.Find(entry => entry != null && entry.UserId == userId);
      int rankBefore = userBefore.Rank;
  
      var userAfter = SurroundingAfter.Find(entry => entry != null && entry.UserId == userId);
      int rankAfter = userAfter.Rank;
      bool rankIncreased = rankAfter < rankBefore;
      return rankIncreased;
		}

    private bool EntriesContainsUser(Model.LeaderboardEntry[] entries, int userId)
    {
      return entries.Find(entry => {
        return entry != null && entry.UserId == userId;
      }) != null;
    }

    /// <summary>
    /// Invalid when the user is absent from the after list, or the after list has fewer than two
    /// entries. It is also invalid when a non-empty before list lacks the user.
    /// </summary>
    private bool InvalidRankChange(int userId)
    {
      bool isUserInAfterList = SurroundingAfter != null && EntriesContainsUser(SurroundingAfter, userId);
      if(isUserInAfterList == false)
      {
        return true;
      }

      bool enoughResultsAfter = SurroundingAfter.Length >= 2;
      if(enoughResultsAfter == false)
      {
        return true;
      }

      bool hasBeforeRank = SurroundingBefore != null && SurroundingBefore.Length != 0;
      if(hasBeforeRank == false)
      {
        // A missing or empty before list does not make the change invalid.
        return false;
      }

      bool isUserInBeforeList = EntriesContainsUser(SurroundingBefore, userId);
      return !isUserInBeforeList;
    }
  }
}
