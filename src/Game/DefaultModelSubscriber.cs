namespace Game
{
    /// <summary>
    /// This class is a stub implementation of IModelSubscriber. It does nothing.
    /// It exists to allow subscribers to avoid implementing methods that they're not interested in,
    /// and to provide a place to put methods that should be applied to all subscriptions.
    /// </summary>
    public class DefaultModelSubscriber : IModelSubscriber
    {
        public DefaultModelSubscriber()
        { }

        public virtual void UsePowerUp(Logic model, Model.PowerUpType usedPowerUp)
        { }

        public virtual void ChooseClue(Logic model, Model.Category selectedCategory)
        { }

        public virtual void AnswerComplete(Logic model, Model.AnswerQuestionResult result)
        { }
        public virtual void AnswerCompleteBeforeResetForNextClue(Logic model, Model.AnswerQuestionResult result)
        { }
        public virtual void AnswerTimeout(Logic model, Model.AnswerQuestionResult result)
        { }
        public virtual void AnswerPass(Logic model, Model.AnswerQuestionResult result)
        { }

        public virtual void TransitionToNextRound(Logic model)
        { }
        public virtual void EndClueWager(Logic model)
        { }

        public virtual void ShuffleCategories(Logic model, int cost, bool afforded)
        { }
        public virtual void ShuffleFinalJeopardy(Logic model, int cost, bool afforded)
        { }

        public virtual void EndGame(Logic model)
        { }
    }
}
