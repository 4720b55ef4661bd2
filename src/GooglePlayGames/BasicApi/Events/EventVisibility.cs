namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Numbering starts at 1, so default(EventVisibility), which is zero, matches no member.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Specifies that the event is hidden from the end-user.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Specifies that the end-user has been made aware of the event.
        /// </summary>
        Revealed = 2
    }
}
