using System.Collections.Generic;
using Model;

/// <summary>
/// Profile shown for the local player or another player. Crowns and lifetime JD come from fetchers
/// rather than stored values.
/// </summary>
public class UserProfileData {
    public UserProfileData() {
        CorrectRate = new Dictionary<Collectible, float>();
    }

    public bool IsLocalPlayer { get; set; }

    public string Name { get; set; }

    public IDataFetcher<int> NumberOfCrownsFetcher { get; set; }

    public int NumberOfGamesCompleted { get; set; }

    // longest win streak this user ever had
    public int LongestWinStreak { get; set; }

    // the highest score this user ever had
    public int BestScore { get; set; }

    // total JD earned all time
    public IDataFetcher<long> LifeTimeJdEarnedFetcher { get; set; }

    // correct rates Based on the collectibles
    // <Collectible, correctRate>
    public Dictionary<Collectible, float> CorrectRate { get; set; }

    // title reference
    public string TitleReference { get; set; }

    public string FacebookID { get; set; }

    /// <summary>
    /// Nullable; only the local player factory path sets it.
    /// </summary>
    public int? UserID { get; set; }
}
