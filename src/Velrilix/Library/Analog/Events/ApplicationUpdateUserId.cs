using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The player got a user id: a new one (anonymous, no earlier id) or one that replaces an
    /// earlier id. The ids themselves travel in event_info.data.
    /// </summary>
    public class ApplicationUpdateUserId : BaseEvent
    {
        public readonly bool is_anonymous;

        public ApplicationUpdateUserId(bool isAnonymous) : base("application_update_user_id")
        {
            is_anonymous = isAnonymous;
        }
    }
}
