using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The player was put in a group of an experiment (A/B test).
    /// </summary>
    public class ABJoin : BaseEvent
    {
        public readonly string experiment_name;
        public readonly string experiment_group;

        public ABJoin(string experimentName, string experimentGroup) : base("ab_join")
        {
            experiment_name = experimentName;
            experiment_group = experimentGroup;
        }
    }
}
