/*
 * Lets a results animator hand control back to its owner through Continue.
 */
using Game;

namespace View
{
    public interface IResultsAnimatorParent
    {
        void Continue();
    }
}
