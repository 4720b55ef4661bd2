/*
 * Lobby panels: None is 0 and Store is 1, so Rewards is 2 and so on up to Events at 5.
 */
namespace View
{
    public enum LobbyPanelName
    {
        None = 0,
        Store = 1,
        Rewards,
        Home,
        SocialChallenges,
        Events
    }
}
