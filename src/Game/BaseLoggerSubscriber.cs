/*
 * Base for logging subscribers on the game model. Game-flow hooks such as StartGame, ChooseClue,
 * AnswerComplete and EndGame are empty virtual methods that subclasses override as needed. The
 * shuffle, round, power-up, rewarded-ad, impulse-purchase and level-up events instead forward
 * straight to JeopardyLogger. Each of those calls is tagged with LoggingStageReference, which is
 * the one place a subclass can change what they record, because those forwarding methods are not
 * virtual.
 */
using Model;

namespace Game {
    public class BaseLoggerSubscriber : ILogger, IModelSubscriber {
        public BaseLoggerSubscriber() {}

        public virtual void UsePowerUp(Logic model, PowerUpType usedPowerUp) {}

        public virtual void ChooseClue(Logic model, Category selectedCategory) {}

        public virtual void AnswerComplete(Logic model, AnswerQuestionResult result) { }

        public virtual void AnswerCompleteBeforeResetForNextClue(Logic model, AnswerQuestionResult result) { }

        public virtual void AnswerTimeout(Logic model, AnswerQuestionResult result) { }

        public virtual void AnswerPass(Logic model, AnswerQuestionResult result) { }

        public virtual void EndClueWager(Logic model) { }

        public virtual void EndGame(Logic model) { }

        public virtual void ChargeForGame(GameCost cost) { }

        public virtual void StartGame(Logic model) { }

        /// <summary>
        /// The afforded flag chooses between a spend event and an insufficient-currency event; both
        /// carry the same cost.
        /// </summary>
        public void ShuffleCategories(Logic model, int cost, bool afforded) {
            if (afforded) {
                JeopardyLogger.ShufflerHardCurrencySpend(model, LoggingStageReference(), cost);
            } else {
                JeopardyLogger.ShufflerInsufficientHardCurrency(model, LoggingStageReference(), cost);
            }
        }

        /// <summary>
        /// A final-round shuffle is logged exactly like a category shuffle, with no separate event
        /// type.
        /// </summary>
        public void ShuffleFinalJeopardy(Logic model, int cost, bool afforded) {
            ShuffleCategories(model, cost, afforded);
        }

        /// <summary>
        /// Logs the same StartRound event as StartRound below, so a round start reached through
        /// either method looks identical in the logs.
        /// </summary>
        public void TransitionToNextRound(Logic model) {
            JeopardyLogger.StartRound(model, LoggingStageReference());
        }

        public void RespinPowerup(Model.PowerUp oldPowerUp, int cost, int slotIndex, string rewardReference) {
            JeopardyLogger.PowerupRespin(oldPowerUp, cost, LoggingStageReference(), slotIndex, rewardReference);
        }

        public void RespinPowerupAdVisible() {
            // The third argument is left empty here, while the category-shuffle variant passes the
            // underscored round name.
            JeopardyLogger.InGameWatchAdButtonAppear("powerup_respin", LoggingStageReference(), "");
        }

        public void RespinPowerupAdButtonClick() {
            JeopardyLogger.RewardedAdButtonClick("powerups", LoggingStageReference());
        }

        /// <summary>
        /// The event name is the round's enum name passed through Underscore, followed by
        /// "_shuffle".
        /// </summary>
        public void ShuffleCategoriesAdButtonClick(Logic.RoundType round) {
            JeopardyLogger.RewardedAdButtonClick(round.ToString().Underscore() + "_shuffle", LoggingStageReference());
        }

        public void ShuffleCategoriesAdVisible(Logic.RoundType round) {
            JeopardyLogger.InGameWatchAdButtonAppear("category_shuffle", LoggingStageReference(), round.ToString().Underscore());
        }

        public void ShuffleCategoriesAdComplete(Logic.RoundType round) {
            JeopardyLogger.RewardedAdComplete(round.ToString().Underscore() + "_shuffle");
        }

        public void GetPowerUp(Logic model, PowerUp powerUp, string method, int slotIndex, string rewardReference) {
            JeopardyLogger.GetPowerUp(model, powerUp, method, LoggingStageReference(), slotIndex, rewardReference);
        }

        /// <summary>
        /// Only the power-up's Reference is logged, so powerUp must be non-null here.
        /// </summary>
        public void PowerupRespinWithoutEnoughHardCurrency(PowerUp powerUp, int cost, int slotIndex, string rewardReference) {
            JeopardyLogger.PowerupRespinWithoutEnoughHardCurrency(LoggingStageReference(), powerUp.Reference, cost, slotIndex, rewardReference);
        }

        public void StartRound(Logic model) {
            JeopardyLogger.StartRound(model, LoggingStageReference());
        }

        public void StartClueChoose(Logic model) {
            JeopardyLogger.StartClueChoose(model, LoggingStageReference());
        }

        public void ImpulseStoreProductClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context) {
            JeopardyLogger.ImpulseStoreProductClick(model, purchaseReference, context, LoggingStageReference());
        }

        public void ImpulseStoreProductPurchaseButtonClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context) {
            JeopardyLogger.ImpulseStoreProductPurchaseButtonClick(model, purchaseReference, context, LoggingStageReference());
        }

        public void ImpulseStoreProductPurchaseCancelButtonClick(Logic model, string purchaseReference, ImpulsePurchaseModal.PurchaseContext context) {
            JeopardyLogger.ImpulseStoreProductPurchaseCancelButtonClick(model, purchaseReference, context, LoggingStageReference());
        }

        public void ImpulsePurchaseIapAmountClaim(Logic model, MailboxMessage message, ImpulsePurchaseModal.PurchaseContext context) {
            JeopardyLogger.ImpulsePurchaseIapAmountClaim(model, message, context, LoggingStageReference());
        }

        public void GoToStoreInsteadOfReplayButtonClicked() {
            JeopardyLogger.GoToStoreInsteadOfReplayButtonClicked(LoggingStageReference());
        }

        public void LevelUp(Logic model, int oldLevel, int newLevel) {
            JeopardyLogger.LevelUp(LoggingStageReference(), oldLevel, newLevel);
        }

        /// <summary>
        /// Subclasses override this to tag events with their stage. The default is the literal text
        /// "null", not a null reference.
        /// </summary>
        protected virtual string LoggingStageReference() {
            return "null";
        }
    }
}
