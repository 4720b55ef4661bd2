/*
 * Records the end of a content download as an Analog event of type event_load_end, carrying only
 * the content's kind.
 */
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// A download of content ended.
    /// </summary>
    public class EventLoadEnd : BaseEvent
    {
        public readonly string content_type;

        public EventLoadEnd(string contentType) : base("event_load_end")
        {
            content_type = contentType;
        }
    }
}
