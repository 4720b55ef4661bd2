using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The player started an in-app purchase. transaction_id ties it to its IAPResponse.
    /// </summary>
    public class IAPRequest : BaseEvent
    {
        public readonly string transaction_id;
        public readonly string product_name;
        public readonly string product_id;
        public readonly double usd_price;

        /// <summary>
        /// The store's currency code for the player, e.g. "EUR"; null until SetLocalCurrency.
        /// </summary>
        public string local_currency;

        /// <summary>
        /// The price in local_currency; null until SetLocalPrice.
        /// </summary>
        public double? local_price;

        public IAPRequest(string transactionId, string productName, string productId, double usdPrice) : base("iap_request")
        {
            transaction_id = transactionId;
            product_name = productName;
            product_id = productId;
            usd_price = usdPrice;
        }

        public void SetLocalCurrency(string localCurrency)
        {
            local_currency = localCurrency;
        }

        public void SetLocalPrice(double localPrice)
        {
            local_price = localPrice;
        }
    }
}
