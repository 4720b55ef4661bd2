/*
 * Holds one answer's text and correctness flag read from JSON, plus an unmapped Hidden flag that
 * Question.HideAnswer sets when a power-up removes the answer.
 */
using RaltaRa.LitJson;

namespace Model
{
    public class Answer
    {
        [JsonAlias("text", false)]
        public string Text { get; set; }

        private bool correct;

        [JsonAlias("correct", false)]
        public bool Correct
        {
            get
            {
                return correct;
            }
            set
            {
                correct = value;
            }
        }

        public bool Hidden { get; set; }
    }
}
