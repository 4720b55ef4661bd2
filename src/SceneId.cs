/// <summary>
/// Names of the scenes the controllers move between, as BaseController.TransitionToScene takes
/// them.
/// </summary>
public static class SceneId
{
    public const string Splash = "Splash";
    public const string Lobby = "Lobby";
    public const string Game = "Game";
}
