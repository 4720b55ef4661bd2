/*
 * Three sorting layers, Default, Modals and FadeCanvas, with values 0 to 2.
 */
namespace View
{
    public enum SortingLayer
    {
        Default,
        Modals,
        FadeCanvas
    }
}
