// Stand-in for the Unity engine's UnityEngine.Assertions namespace (not the real engine): the game
// imports it but calls nothing in it, so only the namespace's Assert class stands here, empty.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
