/*
 * Keeps the answer state of each question in a round, keyed by question number and starting as
 * ToBeSeen, and can report the latest state that was set or a text listing of all of them.
 */
using System.Collections.Generic;

namespace Game
{
    public class RoundQuestionAnswerRecord
    {
        public Dictionary<int, Logic.AnswerState> QuestionNumberStates { get; private set; }

        public RoundQuestionAnswerRecord(int numberOfQuestionsInRound)
        {
            QuestionNumberStates = new Dictionary<int, Logic.AnswerState>();
            // Keys are 1-based: a round of 3 questions gets keys 1, 2 and 3.
            for (var i = 0; i < numberOfQuestionsInRound; i++)
            {
                QuestionNumberStates.Add(i + 1, Logic.AnswerState.ToBeSeen);
            }
        }

        public Logic.AnswerState Latest
        {
            get
            {
                // Returns the value of the last entry in enumeration order whose state is not
                // ToBeSeen, or ToBeSeen when none has been set.
                int highestIndex = -1;
                Logic.AnswerState state = Logic.AnswerState.ToBeSeen;
                foreach (var questionIndex in QuestionNumberStates)
                {
                    if (questionIndex.Key > highestIndex && Logic.AnswerState.ToBeSeen != questionIndex.Value)
                    {
                        state = questionIndex.Value;
                    }
                }
                return state;
            }
        }

        public override string ToString()
        {
            string retString = string.Empty;
            foreach (var state in QuestionNumberStates)
            {
                retString += string.Format("index {0}: {1}", state.Key, state.Value);
                retString += "\n";
            }
            return retString;
        }
    }
}
