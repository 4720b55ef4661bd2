using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// Something happened during a match, named by action_name.
    /// </summary>
    public class MatchAction : BaseEvent
    {
        public readonly string match_id;
        public readonly string action_name;

        public MatchAction(Guid matchId, string actionName) : base("match_action")
        {
            match_id = matchId.ToString();
            action_name = actionName;
        }
    }
}
