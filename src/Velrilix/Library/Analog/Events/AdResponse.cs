using Velrilix.Library.Analog.Events.Base;

namespace Velrilix.Library.Analog.Events
{
    /// <summary>
    /// How an ad asked for by an AdRequest with the same ad_id turned out.
    /// </summary>
    public class AdResponse : BaseEvent
    {
        public enum Status
        {
            SUCCESS,
            FAIL
        }

        public readonly string ad_type;
        public readonly string network;

        /// <summary>
        /// The Status name in lower case, e.g. "success".
        /// </summary>
        public readonly string status;

        public readonly string ad_id;

        /// <summary>
        /// Where in the game the ad shows; null until SetPlacement.
        /// </summary>
        public string placement;

        public AdResponse(string adType, string network, Status status, string adId) : base("ad_response")
        {
            ad_type = adType;
            this.network = network;
            this.status = status.ToString().ToLowerInvariant();
            ad_id = adId;
        }

        public void SetPlacement(string placement)
        {
            this.placement = placement;
        }
    }
}
