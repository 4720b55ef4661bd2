using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// An amount of an item was credited to or debited from the player.
    /// </summary>
    public class ItemTransaction : BaseEvent
    {
        public enum Type
        {
            CREDIT,
            DEBIT
        }

        public readonly string event_name;
        public readonly string item_name;

        /// <summary>
        /// The Type name in lower case, e.g. "debit".
        /// </summary>
        public readonly string transaction_type;

        public readonly long amount;

        /// <summary>
        /// How many the player held before the transaction; null when it was not given.
        /// </summary>
        public readonly long? starting_balance;

        /// <summary>
        /// What the item came from or went to; null until SetSource.
        /// </summary>
        public string transaction_source;

        public ItemTransaction(string eventName, string itemName, Type type, long amount) : base("item_transaction")
        {
            event_name = eventName;
            item_name = itemName;
            transaction_type = type.ToString().ToLowerInvariant();
            this.amount = amount;
        }

        public ItemTransaction(string eventName, string itemName, Type type, long amount, long amountBeforeEvent)
            : this(eventName, itemName, type, amount)
        {
            starting_balance = amountBeforeEvent;
        }

        public void SetSource(string source)
        {
            transaction_source = source;
        }
    }
}
