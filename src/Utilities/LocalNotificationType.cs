namespace Utilities
{
    /// <summary>
    /// Local notifications the game schedules. The notification plugin knows each by its integer
    /// value, so the values are fixed: a new type is added at the end.
    /// </summary>
    public enum LocalNotificationType
    {
        PlayerInactive = 0,
        JeopardyDollarPotFull = 1,
        TournamentEndingSoon = 2,
        LimitedTimeOfferExpiring = 3
    }
}
