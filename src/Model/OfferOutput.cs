/*
 * A reward whose soft-currency quantity includes the store's conversion bonus.
 */
namespace Model
{
    public class OfferOutput : Reward
    {
        public OfferOutput(Reward reward) : base(reward)
        {
        }

        public override int Quantity
        {
            get
            {
                // Example: 100 units with a bonus of 0.25 give 125; the bonus share is truncated
                // to an int.
                if (RewardReference == "soft_currency")
                    return RewardQuantity + (int)(RewardQuantity * PurchaseStore.CurrencyConversionBonus);
                else
                    return RewardQuantity;
            }
        }
    }
}
