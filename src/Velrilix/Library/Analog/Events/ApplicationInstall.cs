using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The app was started for the first time after it was installed.
    /// </summary>
    public class ApplicationInstall : BaseEvent
    {
        public ApplicationInstall() : base("application_install")
        {
        }
    }
}
