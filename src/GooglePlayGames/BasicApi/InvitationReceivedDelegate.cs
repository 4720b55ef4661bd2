namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Delegate that is called back when an invitation is received in response to a call to <see
    /// cref="IRealTimeMultiplayerClient.RegisterInvitationDelegate" />.
    /// </summary>
    /// <param name="invitation">The invitation that was received.</param>
    /// <param name="shouldAutoAccept">
    /// If <code>true</code>, automatically accept the invitation (for example, because the user
    /// accepted it from a Google+ notification or Google Play Games App Invites).
    /// </param>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation, bool shouldAutoAccept);
}
