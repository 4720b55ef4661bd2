/*
 * Records one offer shown to the player: its group and offer, when it expires and how often it has
 * been activated, saved through PlayerOfferStore. Expiry is stored as a string and parsed lazily
 * into a cached DateTime. Active, TimeRemaining and PastCoolDown all compare that value with
 * SystemTime.Now. The group definition supplies the activation limit and cooldown; it is fetched
 * from OfferStore and cached once found.
 */
using System;
using RaltaRa.LitJson;

namespace Model
{
    [SQLiteTableName("player_offers")]
    public class PlayerOffer : RemoteData
    {
        [SQLiteColumnName("offer_group")]
        [JsonAlias("offer_group", false)]
        public string OfferGroup { get; private set; }

        [SQLiteColumnName("offer")]
        [JsonAlias("offer", false)]
        public string OfferReference { get; private set; }

        [JsonAlias("expires_at", false)]
        [SQLiteColumnName("expires_at")]
        public string ExpiresAtString { get; private set; }

        [JsonAlias("times_activated", false)]
        [SQLiteColumnName("times_activated")]
        public int TimesActivated { get; private set; }

        private DateTime expiresAt;

        [JsonIgnore]
        public TimeSpan TimeRemaining
        {
            get { return ExpiresAt - SystemTime.Now; }
        }

        [JsonIgnore]
        public Offer Offer
        {
            get { return OfferStore.GetOffer(OfferReference); }
        }

        [JsonIgnore]
        public bool Active
        {
            get { return ExpiresAt > SystemTime.Now; }
        }

        [JsonIgnore]
        public bool Expired
        {
            get { return !Active; }
        }

        private OfferGroup toGroupObject;

        [JsonIgnore]
        public OfferGroup OfferGroupObject
        {
            get
            {
                if (toGroupObject != null)
                {
                    return toGroupObject;
                }
                // Only a non-null group is cached; a missing group is looked up again on each
                // access.
                return toGroupObject = OfferStore.GetGroup(OfferGroup);
            }
        }

        [JsonIgnore]
        public DateTime ExpiresAt
        {
            get
            {
                // The default DateTime also means "not yet parsed", so the string is parsed on the
                // first read after loading.
                if (expiresAt == default(DateTime) && !string.IsNullOrEmpty(ExpiresAtString))
                {
                    expiresAt = Talrerix.DateFromString(ExpiresAtString);
                }
                return expiresAt;
            }
            set
            {
                // The setter updates both forms, keeping the saved string and the cached value in
                // step.
                ExpiresAtString = Talrerix.StringFromDate(value);
                expiresAt = value;
            }
        }

        [JsonIgnore]
        public bool WithinActivationLimit
        {
            get
            {
                if (OfferGroupObject == null)
                {
                    return false;
                }
                int limit = OfferGroupObject.MaxActivations;
                // A limit of 0 means no cap; with a limit of 3, an offer activated twice is still
                // within it.
                return limit == 0 || TimesActivated < limit;
            }
        }

        [JsonIgnore]
        public bool PastCoolDown
        {
            get
            {
                if (OfferGroupObject == null)
                {
                    return false;
                }

                TimeSpan timeSinceExpires = SystemTime.Now - ExpiresAt;
                // Example: an offer that expired 20 minutes ago with a 30-minute cooldown is not
                // yet past it; at exactly 30 minutes it is, because the comparison is inclusive.
                return timeSinceExpires >= new TimeSpan(0, OfferGroupObject.CooldownMinutes, 0);
            }
        }

        public PlayerOffer() : base() { }

        public PlayerOffer(string offerGroup, string offer, DateTime expiration, int timesActivated) : this()
        {
            OfferGroup = offerGroup;
            OfferReference = offer;
            ExpiresAt = expiration;
            TimesActivated = timesActivated;
        }

        public void End()
        {
            // Setting expiry to now makes Active false at once and starts the cooldown from this
            // moment.
            ExpiresAt = SystemTime.Now;
            PlayerOfferStore.Write(this);
        }
    }
}
