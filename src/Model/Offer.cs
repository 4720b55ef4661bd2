using System.Collections.Generic;
using RaltaRa.LitJson;

namespace Model
{
    /// <summary>
    /// An offer is an <c>Offer</c> given with all the data it needs to qualify
    /// the offer before being displayed to a player as they open the store.
    /// </summary>
	public class Offer
	{
		/// <summary>
		/// Parsed fields are readonly; criteria are attached afterwards through AddCriteria.
		/// </summary>
		[JsonAlias("reference")] public readonly string Reference;
		[JsonAlias("priority")] public readonly int Priority;
		[JsonAlias("enabled")] public readonly bool Enabled;
		[JsonAlias("offer_group_reference")] public readonly string GroupReference;
        [JsonAlias("purchase_reference")] public readonly string PurchaseReference;
        [JsonAlias("reward_reference")] public readonly string RewardReference;

        private List<OfferCriteria> criteria = new List<OfferCriteria>();

        public Offer() {}

        /// <summary>
        /// Provides the primary required data needed to construct
        /// a valid <c>Offer</c>. Other data may be added.
        /// </summary>
        public Offer(
            string reference, 
            string offerGroupReference, 
            string purchaseReference, 
            string rewardReference, 
            bool enabled = true, 
            int priority = 1)
        {
            Reference = reference;
            Priority = priority;
            Enabled = enabled;
			GroupReference = offerGroupReference;
            PurchaseReference = purchaseReference;
            RewardReference = rewardReference;
        }

        /// <summary>
        /// The outputs to the player when they make the corresponding purchase.
        /// </summary>
        public List<OfferOutput> Outputs
        {
            get
            {
                // Looks up the reward and wraps each entry on every access, so outputs reflect the
                // current store and bonus.
                return RewardStore.Get(RewardReference).Map(reward => new OfferOutput(reward));
            }
        }

        public Purchase Purchase
        {
            get 
            { 
                return PurchaseStore.Get(PurchaseReference);
            }
        }

        public List<OfferCriteria> Criteria
        {
            // Returns a copy; changes to the list do not reach this offer.
            get { return new List<OfferCriteria>(criteria); }
        }

        /// <summary>
        /// Adds a new <c>OfferCriteria</c> which defines requirements for showing
        /// this offer to the player.
        /// </summary>
        public void AddCriteria(OfferCriteria newCriteria)
        {
            criteria.Add(newCriteria);
        }
    }
}
