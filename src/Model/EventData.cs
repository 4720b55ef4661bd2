/*
 * Holds a list of events with a last-update stamp. The defaults are zero and an empty array rather
 * than null.
 */
using RaltaRa.LitJson;

namespace Model {
    public class EventData {
        [JsonAlias("last_update", false)]
        public readonly int LastUpdate;

        [JsonAlias("events", false)]
        public readonly Event[] Events;

        public EventData() {
            LastUpdate = 0;
            Events = new Event[] { };
        }
    }
}
