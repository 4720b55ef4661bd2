using System;
using System.Globalization;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// An offer criteria is a set of rules that defines requirements for the construction of
    /// an <c>Offer</c> which can be displayed to the user.
    /// 
    /// For example; an <c>OfferCriteria</c> can dictate a minimum-level rule so for a given
    /// offer, the rule that is dictated will only allow the Offer to be displayed when the
    /// player has met the minium-level requirement.
    /// </summary>
    public class OfferCriteria
    {
        public const string MinimumLevel = "minimum_level";
        public const string MaximumLevel = "maximum_level";
        public const string MinimumLifetimeSpend = "minimum_lifetime_spend";
        public const string MaximumLifetimeSpend = "maximum_lifetime_spend";
        public const string MinimumDate = "minimum_date";
        public const string MaximumDate = "maximum_date";
        public const string MinimumLifetimeHighestPurchase = "minimum_lifetime_highest_purchase";
		public const string MaximumLifetimeHighestPurchase = "maximum_lifetime_highest_purchase";
		/// <summary>
		/// The Criteria string is matched against these constants exactly; any other string makes
		/// IsFulfilled false.
		/// </summary>
		public const string CannotAffordHighestStage = "cannot_afford_highest_stage";

        [JsonAlias("offer_reference")] public readonly string OfferReference;
        [JsonAlias("criteria")] public readonly string Criteria;
        [JsonAlias("value")] public readonly string Value;

        public OfferCriteria() {}

        public OfferCriteria(string offerReference, string criteria, string val)
        {
            OfferReference = offerReference;
            Criteria = criteria;
            Value = val;
        }

        public bool IsFulfilled(User user)
        {
            switch (Criteria)
            {
                case MinimumLevel:
                    // An unparsable Value becomes 0, so a minimum rule then always passes and a
                    // maximum rule only passes at 0 or below.
                    return user.Level >= TryParse(Value);
                case MaximumLevel:
                    return user.Level <= TryParse(Value);
                case MinimumLifetimeSpend:
                    return user.TotalAmountSpent >= TryParse(Value);
                case MaximumLifetimeSpend:
                    return user.TotalAmountSpent <= TryParse(Value);
                case MinimumDate:
                    // Date rules never pass until server time is known, so device-clock changes
                    // cannot unlock an offer. Both bounds are inclusive.
                    return SystemTime.HasServerTime 
                        && DateTime.Compare(Gilbert.DateFromString(Value), SystemTime.Now) <= 0;
                case MaximumDate:
                    return SystemTime.HasServerTime 
                        && DateTime.Compare(Gilbert.DateFromString(Value), SystemTime.Now) >= 0;
                case MinimumLifetimeHighestPurchase:
                    return UserDataStore.GetInt("lifetime_highest_purchase", 0) >= TryParse(Value);
                case MaximumLifetimeHighestPurchase:
                    return UserDataStore.GetInt("lifetime_highest_purchase", 0) <= TryParse(Value);
                case CannotAffordHighestStage:
                    // Shows the offer only when the player cannot pay for the last stage unlocked
                    // at their level.
                    GameCost highestStageCost = StageStore.LastUnlockedStage(user.Level).Cost(user.Level);
                    return !user.CanAfford(highestStageCost.Amount, highestStageCost.ItemReference);
                default:
                    return false;
            }
        }


        /// <summary>
        /// Parses the value as an int after removing all commas.
        /// Any fractional part is truncated; 0 is returned if parsing fails.
        /// </summary>
        /// <returns>Parsed integer from String value</returns>
        /// <param name="s">String to parse</param>
        private static int TryParse(string s)
        {
            // Commas only used for integer values.
            s = s.Replace(",", string.Empty);

            // Parsed as float so "4.99" gives 4 and "1,000" gives 1000.
            float result;
            float.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            return (int)result;
        }
    }
}
