/*
 * A tab has a translatable name, a scroll area and a notification flag, and can be shown or
 * hidden.
 */
using Store;
using UnityEngine.UI;

namespace View
{
    public interface ITabContent
    {
        Translateable Name { get; }
        ScrollRect ScrollRect { get; }
        bool HasNotification { get; }

        void Show();
        void Hide();
    }
}
