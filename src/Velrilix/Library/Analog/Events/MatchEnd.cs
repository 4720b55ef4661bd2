/*
 * Event recording that a match ended: the base gets the name "match_end" and the match Guid is
 * kept as a string.
 */
using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// A match ended.
    /// </summary>
    public class MatchEnd : BaseEvent
    {
        public readonly string match_id;

        public MatchEnd(Guid matchId) : base("match_end")
        {
            match_id = matchId.ToString();
        }
    }
}
