/*
 * Fluent builder: each setter writes into a private AnswerQuestionResult and returns the builder,
 * so calls can be chained. Any field that is never set keeps its default, such as null, 0, false
 * or the enum's zero value.
 */
using Game;

namespace Model {
    public class AnswerQuestionResultBuilder {
        private AnswerQuestionResult result;

        public AnswerQuestionResultBuilder() {
            // nothing
        }

        public AnswerQuestionResultBuilder State(Logic.AnswerState state) {
            result.AnswerState = state;
            return this;
        }

        public AnswerQuestionResultBuilder Category(Category category) {
            result.Category = category;
            return this;
        }

        public AnswerQuestionResultBuilder Question(Question question) {
            result.Question = question;
            return this;
        }

        public AnswerQuestionResultBuilder PowerUpUsed(PowerUpType powerUpType) {
            result.PowerUpUsed = powerUpType;
            return this;
        }

        public AnswerQuestionResultBuilder WasDailyDouble(bool dd) {
            result.WasDailyDouble = dd;
            return this;
        }
        public AnswerQuestionResultBuilder QuestionNumber(int num) {
            result.QuestionNumber = num;
            return this;
        }

        public AnswerQuestionResultBuilder PointsEarned(int num) {
            result.PointsEarned = num;
            return this;
        }

        public AnswerQuestionResultBuilder WasThemedQuestion(bool themed) {
            result.WasThemedQuestion = themed;
            return this;
        }

        /// <summary>
        /// The struct is returned by value, so later setter calls on this builder don't alter
        /// results already built.
        /// </summary>
        public AnswerQuestionResult Build() {
            return result;
        }
    }
}
