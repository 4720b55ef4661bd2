using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// An amount of a currency was credited to or debited from the player.
    /// </summary>
    public class CurrencyTransaction : BaseEvent
    {
        public enum Type
        {
            CREDIT,
            DEBIT
        }

        public readonly string event_name;

        /// <summary>
        /// The Type name in lower case, e.g. "credit".
        /// </summary>
        public readonly string transaction_type;

        public readonly long amount;
        public readonly string item_name;

        /// <summary>
        /// What the currency came from or went to; null until SetSource.
        /// </summary>
        public string transaction_source;

        public CurrencyTransaction(string eventName, Type type, long amount, string itemName) : base("currency_transaction")
        {
            event_name = eventName;
            transaction_type = type.ToString().ToLowerInvariant();
            this.amount = amount;
            item_name = itemName;
        }

        public void SetSource(string source)
        {
            transaction_source = source;
        }
    }
}
