/*
 * Analytics event with event_type "event_load_start" that carries the caller's string as
 * content_type.
 */
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// A download of content began.
    /// </summary>
    public class EventLoadStart : BaseEvent
    {
        public readonly string content_type;

        public EventLoadStart(string contentType) : base("event_load_start")
        {
            content_type = contentType;
        }
    }
}
