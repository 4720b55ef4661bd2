using UnityEngine.Events;

namespace View {

    /// <summary>
    /// The two steps that AnimateGifts queues for each reward: the reward's gift pops in the
    /// progression bar, then the bar fades while a copy of the gift flies off and pays out. After
    /// the last reward the results sequence continues.
    /// </summary>
    public partial class EventProgressionAnimator {

        /// <summary>
        /// Set while the bar is faded out for a flying reward; the next reward fades it back in
        /// before its gift pops.
        /// </summary>
        private bool progressionHidden;

        /// <summary>
        /// Puts the animatable copy over the reward's gift and pops the gift; the next step starts
        /// when the pop ends.
        /// </summary>
        private void InitializeAnimatableRewardAndPop(EventReward reward, TopBar topBar, bool shouldReset) {
            UnityAction initializeAndPop = () => {
                animatableReward.Initialize(reward, topBar, shouldReset);
                reward.Pop(() => q.Consume());
            };

            if (progressionHidden) {
                progressionHidden = false;
                MakeVisible(initializeAndPop);
            } else {
                initializeAndPop();
            }
        }

        /// <summary>
        /// Fades the bar out while the copy of the gift moves off and sends its currency to the top
        /// bar. When the payout ends, the next reward starts, or after the last one the results
        /// sequence continues.
        /// </summary>
        private void MakeInvisibleAndMoveAnimatableReward() {
            progressionHidden = true;
            MakeInvisible();
            animatableReward.Move(() => {
                if (q.IsEmpty()) {
                    parent.Continue();
                } else {
                    q.Consume();
                }
            });
        }
    }

}
