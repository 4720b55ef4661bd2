using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// An ad was asked for. ad_id ties the request to its AdResponse.
    /// </summary>
    public class AdRequest : BaseEvent
    {
        public readonly string ad_type;
        public readonly string network;
        public readonly string ad_id;

        /// <summary>
        /// Where in the game the ad shows; null until SetPlacement.
        /// </summary>
        public string placement;

        public AdRequest(string adType, string network, string adId) : base("ad_request")
        {
            ad_type = adType;
            this.network = network;
            ad_id = adId;
        }

        public void SetPlacement(string placement)
        {
            this.placement = placement;
        }
    }
}
