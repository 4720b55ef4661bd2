using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// An event that no other kind stands for, named by its category and its action.
    /// </summary>
    public class GenericEvent : BaseEvent
    {
        public readonly string category_name;
        public readonly string action_name;

        public GenericEvent(string categoryName, string actionName) : base("generic")
        {
            category_name = categoryName;
            action_name = actionName;
        }
    }
}
