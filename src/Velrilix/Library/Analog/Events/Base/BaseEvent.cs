using System;
using System.Collections.Generic;

namespace Velrilix.Library.Analog.Events.Base
{
    /// <summary>
    /// One event of the Analog analytics service. Each kind of event names itself in event_type and
    /// carries its own fields; any further payload goes in event_info.data. AnalogAnalytics sets the
    /// context when the event is sent and writes the public fields out as JSON.
    /// </summary>
    public abstract class BaseEvent
    {
        /// <summary>
        /// A new id for every event, so the service can tell a resent event from a new one.
        /// </summary>
        public readonly string event_id;

        public readonly string event_type;

        /// <summary>
        /// When the event was made, in UTC.
        /// </summary>
        public readonly DateTime event_time;

        /// <summary>
        /// The player and device state at the time the event was sent (user_id, level, currencies
        /// and the like), set by AnalogAnalytics.Send.
        /// </summary>
        public Dictionary<string, object> context;

        public readonly EventInfo event_info = new EventInfo();

        protected BaseEvent(string eventType)
        {
            event_id = Guid.NewGuid().ToString();
            event_type = eventType;
            event_time = DateTime.UtcNow;
        }
    }

    /// <summary>
    /// The free-form part of an event: data holds the keys that no field of the event stands for.
    /// </summary>
    public class EventInfo
    {
        public readonly Dictionary<string, object> data = new Dictionary<string, object>();
    }
}
