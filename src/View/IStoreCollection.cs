/*
 * A store collection can refresh purchases, report whether it is empty, drop ad-removal perks and
 * destroy itself.
 */
using Store;

namespace View
{
    public interface IStoreCollection
    {
        void RefreshPurchases();
        bool IsEmpty();
        void Destroy();
        void RemoveAdRemovalPerks();
    }
}
