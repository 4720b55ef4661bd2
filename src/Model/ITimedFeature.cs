using System;

namespace Model
{
    /// <summary>
    /// A feature that runs for a time window, such as an event or a tournament, so a banner can
    /// count down to its start or its end.
    /// </summary>
    public interface ITimedFeature
    {
        DateTime GetStartDate();

        DateTime GetEndDate();

        bool GetActive();
    }
}
