/*
 * Turns either the signed-in user or a received player payload into a UserProfileData through
 * UserProfileBuilder. The local path marks the profile as the local player, takes the active title
 * and attaches fetcher objects for lifetime earnings and crowns. The remote path wraps the
 * payload's numbers in InstantReturningDataFetcher instances. Both paths then add a correct rate
 * for every collectible in the store, taken from the local stats helper or computed from the
 * payload's subject stats strings.
 */
using Model;

public static class UserProfileFactory {

    public static UserProfileData Get(User user, string facebookID) {
        var builder = new UserProfileBuilder()
            .IsLocalPlayer(true)
            .Name(user.Name)
            .BestScore(user.BestScore)
            .NumberOfGamesCompleted(user.NumberOfGamesCompleted)
            .LongestWinStreak(user.LongestWinStreak)
            .TitleReference(Utilities.TitleHelper.GetActive())
            .FacebookID(facebookID)
            .UserID(user.Id);

        // Lifetime earnings and crowns are stored on the profile as fetcher objects, not as
        // numbers.
        var lifetimeJDFetcher = new PlayerLifetimeJDFetcher();
        builder.GetLifeTimeJdEarned(lifetimeJDFetcher);

        var numCrownsFetcher = new PlayerNumberOfCrownsFetcher(facebookID);
        builder.NumberOfCrownsFetcher( numCrownsFetcher);

        var collectibles = CollectibleStore.AllCollectibles();
        foreach (var clctbl in collectibles) {
            var correctRate =
                SubjectStatsHelper.GetCorrectRateForSubject(clctbl.Reference);
            builder.AddCategoryCorrectRate(clctbl, correctRate);
        }
        return builder.Build();
    }

    public static UserProfileData Get (PlayerProfilePayload pl) {
        UserProfileBuilder builder = new UserProfileBuilder()
                  .IsLocalPlayer(false)
                  .Name(pl.Name)
                  .BestScore(pl.BestScore)
                  .NumberOfGamesCompleted(pl.NumGamesCompleted)
                  .LongestWinStreak(pl.LongestWinStreak)
                  .TitleReference(pl.EquippedTitle)
                  .FacebookID(pl.FacebookID);

        // The payload already carries these totals, so each one is wrapped in an
        // InstantReturningDataFetcher to fill the same fetcher-typed fields as the local path.
        builder.GetLifeTimeJdEarned(new InstantReturningDataFetcher<long>(
            pl.AllTimeLeaderboardScore));

        builder.NumberOfCrownsFetcher(new InstantReturningDataFetcher<int>(
            pl.NumChallengesWon));
        
        var collectibles = CollectibleStore.AllCollectibles();
        foreach (var clctbl in collectibles) {
            string refStr = clctbl.Reference;
            float correctRate;

            // SubjectStats is keyed by per-subject key strings. The same two variables are reused
            // as TryGetValue outputs, so after both lookups succeed they hold the stored counts as
            // text, not the keys.
            string questionsAnsweredCorrectly =
                SubjectStatsHelper.GetSubjectQuestionsAnsweredCorrectlyKey(refStr);

            string questionsAnswered =
                SubjectStatsHelper.GetSubjectQuestionsAnsweredKey(refStr);
            if (pl.SubjectStats.TryGetValue(questionsAnsweredCorrectly, out questionsAnsweredCorrectly) &&
                pl.SubjectStats.TryGetValue(questionsAnswered, out questionsAnswered)) {
                // The rate is correct over answered: answered "20" and correct "15" give 0.75.
                // Answered "0" leaves the rate at 0 instead of dividing, and a missing key also
                // gives 0. float.Parse throws on text that is not a number.
                correctRate = float.Parse(questionsAnswered);
                if (correctRate != 0) {
                    correctRate = (float.Parse(questionsAnsweredCorrectly) / correctRate);
                }
            }
            else {
                correctRate = 0;
            }
            builder.AddCategoryCorrectRate(clctbl, correctRate);
        }
        return builder.Build();
    }
}
