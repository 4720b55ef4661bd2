using System.Collections.Generic;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// An offer group is a <c>Model</c> representing a collection
    /// of <c>Offer</c>s that exist at a given entry point.
    /// 
    /// Rules can be applied to set the umbrella of offers to a defined
    /// cooldown, duration and activation state.
    /// </summary>
	public class OfferGroup
	{
		/// <summary>
		/// Durations and cooldowns are in minutes, as the field names state.
		/// </summary>
		[JsonAlias("reference")] public readonly string Reference;
		[JsonAlias("priority")] public readonly int Priority;
		[JsonAlias("enabled")] public readonly bool Enabled;
		[JsonAlias("duration_minutes")] public readonly int DurationMinutes;
		[JsonAlias("cooldown_minutes")] public readonly int CooldownMinutes;
        [JsonAlias("max_activations")] public readonly int MaxActivations;
        [JsonAlias("trigger")] public readonly string Trigger;

        private List<Offer> offers = new List<Offer>();

		public OfferGroup() {}

        /// <summary>
        /// Provides the required data needed to construct
        /// a valid <c>OfferGroup</c>.
        /// </summary>
        public OfferGroup(string reference, string trigger, int priority = 1, bool enabled = true, int duration = 1, int cooldown = 1, int activations = 3)
		{
			Reference = reference;
			Priority = priority;
			Enabled = enabled;
            DurationMinutes = duration;
			CooldownMinutes = cooldown;
			MaxActivations = activations;
            Trigger = trigger;
		}

        public List<Offer> Offers
        {
            // Returns a copy, so only AddOffer changes the group.
            get { return new List<Offer>(offers); }
        }

        /// <summary>
        /// Adds an offer to the available offers that could potentially be shown
        /// for this offer group.
        /// </summary>
        public void AddOffer(Offer offer)
        {
            offers.Add(offer);
        }
	}
}
