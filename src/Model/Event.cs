/*
 * Timed events and bet tiers read from JSON through LitJson aliases. An event counts as active
 * only when it is not cancelled, is not waiting for an asset bundle, and the current time falls
 * within Start and Finish inclusive. Its type arrives as a string, is camelized and parsed into
 * EventType, and falls back to Unsupported when no enum name matches. A target model of "Stage"
 * links the event to a stage from the store.
 */
using System;
using RaltaRa.LitJson;

namespace Model {
    public class Event : ITimedFeature {
        [JsonAlias("reference", false)]
        public readonly string Reference;

        [JsonAlias("target_model", false)]
        public readonly string TargetModel;

        [JsonAlias("target_reference", false)]
        public readonly string TargetReference;

        [JsonAlias("value", false)]
        public readonly string Value;

        [JsonAlias("start", false)]
        public readonly DateTime Start;

        [JsonAlias("finish", false)]
        public readonly DateTime Finish;

        [JsonAlias("cancelled", false)]
        public readonly bool Cancelled;

        private string eventTypeString;

        public Event() {

        }

        public Event(string reference, string targetModel = "", string targetReference = "",
            EventType eventType = EventType.Active, string val = "", DateTime start = new DateTime(), DateTime finish = new DateTime(), bool cancelled = false) {
            Reference = reference;
            TargetModel = targetModel;
            TargetReference = targetReference;
            EventType = eventType;
            Value = val;
            Start = start;
            Finish = finish;
            Cancelled = cancelled;
        }

        /// <summary>
        /// This overload leaves Reference and the target fields null, and EventType keeps its zero
        /// value.
        /// </summary>
        public Event(DateTime start, DateTime finish, bool cancelled = false) {
            Start = start;
            Finish = finish;
            Cancelled = cancelled;
        }

        public Stage Stage => TargetModel == "Stage" ? StageStore.Get(TargetReference) : null;

        /// <summary>
        /// Each access to Stage repeats the store lookup, so this line performs it twice.
        /// </summary>
        public string AssetBundleName => Stage != null ? Stage.AssetBundleName : null;

        public bool WaitingForAssetBundle { get; set; }

        public bool Active {
            get {
                var currentDate = SystemTime.Now;
                return !Cancelled && !WaitingForAssetBundle && currentDate >= Start && currentDate <= Finish;
            }
        }

        [JsonAlias("event_type", false)]
        public string EventTypeString {
            get { return eventTypeString; }
            set {
                eventTypeString = value;
                try {
                    // Enum.Parse throws ArgumentException when no name matches, and that is caught
                    // to mark the event Unsupported.
                    EventType = (EventType) Enum.Parse(typeof (EventType), eventTypeString.Camelize());
                } catch (ArgumentException) {
                    EventType = EventType.Unsupported;
                }
            }
        }

        /// <summary>
        /// Excluded from JSON, so it is set only by the EventTypeString setter or the full
        /// constructor.
        /// </summary>
        [JsonIgnore]
        public EventType EventType { get; private set; }

        public DateTime GetStartDate() {
            return Start;
        }

        public DateTime GetEndDate() {
            return Finish;
        }

        public bool GetActive() {
            return Active;
        }
    }

    /// <summary>
    /// A bet level that pairs a fractional reward multiplier with a whole-number point multiplier.
    /// </summary>
    public class EventBetTier {
        public readonly float RewardMultiplier;
        public readonly int PointMultiplier;
        public readonly Name BetName;

        public EventBetTier(Name name, float rewardMultiplier, int pointMultiplier) {
            BetName = name;
            RewardMultiplier = rewardMultiplier;
            PointMultiplier = pointMultiplier;
        }

        public enum Name {
            Low,
            Medium,
            High
        }
    }
}
