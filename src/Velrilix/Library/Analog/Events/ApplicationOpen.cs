using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The app was opened or brought back to the foreground.
    /// </summary>
    public class ApplicationOpen : BaseEvent
    {
        public ApplicationOpen() : base("application_open")
        {
        }
    }
}
