using Model;

namespace Game
{
    /// <summary>
    /// Counts each clue answered, and each answered correctly, against the clue's subject.
    /// A timed out clue counts as answered wrongly; a passed clue is not counted.
    /// </summary>
    public class SubjectStatsUpdater : DefaultModelSubscriber
    {
        public override void AnswerComplete(Logic model, AnswerQuestionResult result)
        {
            Record(result, result.AnswerState == Logic.AnswerState.Correct);
        }

        public override void AnswerTimeout(Logic model, AnswerQuestionResult result)
        {
            Record(result, false);
        }

        private static void Record(AnswerQuestionResult result, bool correct)
        {
            if (result.Question == null || string.IsNullOrEmpty(result.Question.Subject))
            {
                return;
            }

            SubjectStatsHelper.UpdateSubjectAnsweredStats(result.Question.Subject, correct);
        }
    }
}
