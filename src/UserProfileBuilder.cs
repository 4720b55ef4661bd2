/*
 * Fluent builder that fills one UserProfileData. Each setter writes a field on the single instance
 * created in the constructor and returns the builder, so calls can chain. Build hands back that
 * same instance. The string overloads for the numeric stats parse the text and fall back to 0 when
 * it is not a valid int.
 */
using Model;

public class UserProfileBuilder {

    /// <summary>
    /// Created once per builder and returned as is by Build, so calling setters after Build changes
    /// the object already handed out.
    /// </summary>
    private UserProfileData userProfileData;

    public UserProfileBuilder(){
        userProfileData = new UserProfileData();
    }

    public UserProfileBuilder IsLocalPlayer(bool isLocalPlayer)
    {
        userProfileData.IsLocalPlayer = isLocalPlayer;
        return this;
    }

    public UserProfileBuilder Name(string name) {
        userProfileData.Name = name;
        return this;
    }

    public UserProfileBuilder BestScore(int num) {
        userProfileData.BestScore = num;
        return this;
    }

    public UserProfileBuilder BestScore(string num) {

        userProfileData.BestScore = TryParseInt(num);
		return this;
	}

    public UserProfileBuilder NumberOfGamesCompleted(int num) {
        userProfileData.NumberOfGamesCompleted = num;
        return this;
    }

    public UserProfileBuilder NumberOfGamesCompleted(string num) {
        userProfileData.NumberOfGamesCompleted = TryParseInt(num);
        return this;
    }

    public UserProfileBuilder LongestWinStreak(int num) {
        userProfileData.LongestWinStreak = num;
        return this;
    }

    public UserProfileBuilder LongestWinStreak(string num) {
        userProfileData.LongestWinStreak = TryParseInt(num);
        return this;
    }

    public UserProfileBuilder TitleReference(string title) {
        userProfileData.TitleReference = title;
        return this;
    }

    public UserProfileBuilder GetLifeTimeJdEarned(IDataFetcher<long> lifeTimeJdFetcher) {
        userProfileData.LifeTimeJdEarnedFetcher = lifeTimeJdFetcher;
        return this;
    }

    public UserProfileBuilder FacebookID(string fbid) {
        userProfileData.FacebookID = fbid;
        return this;
    }

    public UserProfileBuilder UserID(int userId) {
        userProfileData.UserID = userId;
        return this;
    }

    public UserProfileBuilder NumberOfCrownsFetcher(IDataFetcher<int> numOfCrownsFetcher) {
        userProfileData.NumberOfCrownsFetcher = numOfCrownsFetcher;
        return this;
    }

    /// <summary>
    /// Dictionary.Add throws if the same collectible is added twice on one builder.
    /// </summary>
    public UserProfileBuilder AddCategoryCorrectRate(
        Collectible collectible, float correctRate) {
        userProfileData.CorrectRate.Add(collectible, correctRate);
        return this;
    }

    public UserProfileData Build() {
        return this.userProfileData;
    }

    /// <summary>
    /// int.TryParse leaves res at 0 when parsing fails, so null, empty or text like "12a" all give
    /// 0, while "42" gives 42.
    /// </summary>
    static int TryParseInt(string num) {
        int res;
        int.TryParse(num, out res);
        return res;
    }
}
