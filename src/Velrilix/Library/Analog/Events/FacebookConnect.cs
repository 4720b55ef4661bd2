/*
 * Builds the facebook_connect analytics event. The constructor copies nine profile values into
 * public readonly fields. AnalogAnalytics writes these out as JSON under their snake_case names,
 * next to the base event's id, type, time and context.
 */
using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// The player connected a Facebook account, with what the profile tells about them. Values
    /// that are not known are empty strings.
    /// </summary>
    public class FacebookConnect : BaseEvent
    {
        public readonly string first_name;
        public readonly string last_initial;
        public readonly string full_name;
        /// <summary>
        /// The count is a string like the other profile values, so an unknown count can be an empty
        /// string.
        /// </summary>
        public readonly string friends_count;
        public readonly string facebook_id;
        public readonly string email;
        public readonly string gender;
        public readonly string birthday;
        public readonly string location;

        /// <summary>
        /// Every argument is a string, so two swapped arguments still compile; they are taken in
        /// the same order as the fields above.
        /// </summary>
        public FacebookConnect(string firstName, string lastInitial, string fullName, string friendsCount, string facebookId,
            string email, string gender, string birthday, string location) : base("facebook_connect")
        {
            first_name = firstName;
            last_initial = lastInitial;
            full_name = fullName;
            friends_count = friendsCount;
            facebook_id = facebookId;
            this.email = email;
            this.gender = gender;
            this.birthday = birthday;
            this.location = location;
        }
    }
}
