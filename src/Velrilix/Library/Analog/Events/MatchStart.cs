/*
 * Event recording that a match began: the base gets the name "match_start" and the match Guid is
 * kept as a string.
 */
using System;
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// A match began.
    /// </summary>
    public class MatchStart : BaseEvent
    {
        public readonly string match_id;

        public MatchStart(Guid matchId) : base("match_start")
        {
            match_id = matchId.ToString();
        }
    }
}
