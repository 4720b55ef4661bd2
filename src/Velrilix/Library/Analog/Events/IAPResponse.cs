using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// How an in-app purchase started by the IAPRequest with the same transaction_id ended.
    /// </summary>
    public class IAPResponse : BaseEvent
    {
        public enum Status
        {
            SUCCESS,
            CANCEL,
            SERVER_FAIL
        }

        public readonly string transaction_id;
        public readonly string product_name;
        public readonly string product_id;
        public readonly double usd_price;

        /// <summary>
        /// The Status name in lower case, e.g. "server_fail".
        /// </summary>
        public readonly string status;

        /// <summary>
        /// The store's currency code for the player, e.g. "EUR"; null until SetLocalCurrency.
        /// </summary>
        public string local_currency;

        /// <summary>
        /// The price in local_currency; null until SetLocalPrice.
        /// </summary>
        public double? local_price;

        public IAPResponse(string transactionId, string productName, string productId, double usdPrice, Status status) : base("iap_response")
        {
            transaction_id = transactionId;
            product_name = productName;
            product_id = productId;
            usd_price = usdPrice;
            this.status = status.ToString().ToLowerInvariant();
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
