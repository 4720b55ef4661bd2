/*
 * Lists the player modes: category, wagering, interim results, final results and standalone.
 */
namespace View
{
    public enum PlayerMode
    {
        Category,
        Wagering,
        InterimResults,
        FinalResults,
        Standalone
    }
}
