namespace View
{
    /// <summary>
    /// What the results screen offers about challenging friends with the score just played.
    /// </summary>
    public enum FinalResultsChallengePromptType
    {
        None,
        SendChallenge,
        ChallengeSent,
        ScoreTooLow
    }
}
