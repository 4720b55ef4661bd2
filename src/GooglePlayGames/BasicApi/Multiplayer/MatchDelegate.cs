namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate representing a match-related callback, which is called when an event happens
    /// pertaining to a specific match, such as the match being updated, removed, etc.
    /// </summary>
    /// <param name="match">Match.</param>
    /// <param name="shouldAutoLaunch">If <c>true</c> the game should immediately begin the match.
    /// This is <c>false</c> for rematches that the user knows about because they finished a
    /// previous match. It be will be <c>true</c> in other flows that could start a new match.</param>
    public delegate void MatchDelegate(
        TurnBasedMatch match, bool shouldAutoLaunch);
}
