/*
 * Records how one clue was answered: category, question, answer state, power-up, points and flags.
 * Correct and Incorrect derive from AnswerState, so any other state counts as neither.
 */
using Game;

namespace Model {
    public struct AnswerQuestionResult {
        public Category Category { get; set; }
        public Question Question { get; set; }
        public Logic.AnswerState AnswerState { get; set; }
        public PowerUpType PowerUpUsed { get; set; }
        public bool WasDailyDouble { get; set; }
        public int QuestionNumber { get; set; }
        public int PointsEarned { get; set; }
        public bool WasThemedQuestion { get; set; }
        public bool Correct => AnswerState == Logic.AnswerState.Correct;
        public bool Incorrect => AnswerState == Logic.AnswerState.Wrong;
    }
}
