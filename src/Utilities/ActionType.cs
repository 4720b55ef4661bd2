namespace Utilities
{
    /// <summary>
    /// What a queued lobby action does. The lobby maps each type to its handler through
    /// ActionStore.LoadActionMap; the action's data is passed to that handler.
    /// </summary>
    public enum ActionType
    {
        GoToPanel,
        CollectibleFirstCompleteSetAchievement,
        CollectibleGathererTiersUnlock,
        MoneyPotFirstClaim,
        StageFactModalIfApplicable,
        ReviewPromptModal,
        ShowGoalsModal,
        ShowRefundModal,
        ShowTournamentModal,
        ShowEventRoomModal,
        ShowOfferModal
    }
}
