/*
 * Holds one trivia question, its answers and a countdown for it. Answers are read from JSON as a
 * list and stored in SQLite as one JSON string through AnswersJson. The timer is two timestamps:
 * InitializeTimer sets start and end, and ExtendQuestionTime moves the end later. Freezing
 * replaces the end with DateTime.MaxValue and saves the remaining time, which UnFreezeQuestionTime
 * restores. HideAnswer marks answers hidden for power-ups, and the correct answer is found once
 * and cached.
 */
using System;
using System.Collections.Generic;
using RaltaRa.LitJson;
using UnityEngine;
using UnityEngine.Assertions;

namespace Model
{
    [SQLiteTableName("questions")]
    public class Question
    {
        [SQLiteColumnName("reference")]
        [JsonAlias("reference", false)]
        public string Reference { get; set; }

        [SQLiteColumnName("clue")]
        [JsonAlias("clue", false)]
        public string Clue { get; set; }

        [SQLiteColumnName("lead_in")]
        [JsonAlias("lead_in", false)]
        public string LeadIn { get; set; }

        [SQLiteColumnName("subject")]
        [JsonAlias("subject", false)]
        public string Subject { get; set; }

        /// <summary>
        /// The SQLite column is difficulty but the JSON key is order; both fill the same value.
        /// </summary>
        [SQLiteColumnName("difficulty")]
        [JsonAlias("order", false)]
        public int Difficulty { get; set; }

        [SQLiteColumnName("category_reference")]
        public string CategoryReference { get; set; }

        [SQLiteColumnName("seen")]
        public bool Seen { get; set; }

        [JsonAlias("answers", false)]
        public List<Answer> Answers { get; set; }

        [SQLiteColumnName("answers")]
        public string AnswersJson
        {
            get
            {
                // Each read serializes Answers again, so the column follows the list's current
                // order.
                return JsonMapper.ToJson(Answers);
            }
            set
            {
                Answers = JsonMapper.ToObject<List<Answer>>(value);
            }
        }

        public Answer CorrectAnswer
        {
            get
            {
                // The first correct answer found is cached and returned from then on. When Answers
                // is null or no answer is correct, the result is null and nothing is cached.
                if (correctAnswer != null) {
                    return correctAnswer;
                }

                if (Answers == null) {
                    return null;
                }

                foreach (var answer in Answers) {
                    if (answer.Correct) {
                        correctAnswer = answer;
                        return answer;
                    }
                }

                return null;
            }
        }

        public bool TimerStarted { get { return timerInitialized; } }

        public double TimeElapsed
        {
            get
            {
                TimeSpan elapsed = SystemTime.Now - questionStart;
                return elapsed.TotalSeconds;
            }
        }

        public double TimeRemaining
        {
            get
            {
                // While frozen, questionEnd is DateTime.MaxValue, so this returns a very large
                // number rather than the saved remaining time.
                TimeSpan remaining = questionEnd - SystemTime.Now;
                return remaining.TotalSeconds;
            }
        }

        public double TotalTimeAllowed
        {
            get
            {
                // Includes any extensions, since they move questionEnd; during a freeze it is very
                // large.
                TimeSpan allowed = questionEnd - questionStart;
                return allowed.TotalSeconds;
            }
        }

        public void InitializeTimer(float timeToEnd)
        {
            timerInitialized = true;
            questionStart = SystemTime.Now;
            questionEnd = questionStart.AddSeconds(timeToEnd);
        }

        public void ExtendQuestionTime(float extraSeconds)
        {
            if (questionEnd == DateTime.MaxValue)
            {
                // While frozen, the extra seconds go to the saved remaining time: 10 seconds saved
                // plus 5 extra resumes with 15.
                timeRemainingWhenFrozen = timeRemainingWhenFrozen.Add(TimeSpan.FromSeconds(extraSeconds));
                return;
            }
            questionEnd = questionEnd.AddSeconds(extraSeconds);
        }

        public void FreezeQuestionTimeIndefinitely()
        {
            if (questionEnd == DateTime.MaxValue)
            {
                // A second freeze keeps the first saved remaining time instead of recomputing it
                // from DateTime.MaxValue.
                return;
            }
            timeRemainingWhenFrozen = questionEnd - SystemTime.Now;
            questionEnd = DateTime.MaxValue;
        }

        public void UnFreezeQuestionTime()
        {
            // A saved time of zero counts as not frozen, so unfreezing without a prior freeze
            // leaves the timer unchanged.
            if (timeRemainingWhenFrozen == default(TimeSpan))
            {
                return;
            }
            questionEnd = SystemTime.Now + timeRemainingWhenFrozen;
            timeRemainingWhenFrozen = default(TimeSpan);
        }

        public void HideAnswer(Answer answer = null)
        {
            if (answer == null)
            {
                // With no answer given, CorrectAnswer and the full list go to
                // Talrerix.ChooseFromListWhileExcluding, and the answer it returns is hidden; the
                // Bomb power-up takes this path.
                Answer word = Talrerix.ChooseFromListWhileExcluding<Answer>(CorrectAnswer, Answers);
                word.Hidden = true;
            }
            else
            {
                // The DoubleChance handler in PowerUpPool passes its answer here.
                answer.Hidden = true;
            }
        }

        private DateTime questionStart;
        private DateTime questionEnd;
        private Answer correctAnswer;
        private bool timerInitialized;
        private TimeSpan timeRemainingWhenFrozen;

        public Question() { }

        /// <summary>
        /// Constructor providing a clue, and a collection of answers.
        /// </summary>
        public Question(string clue, List<Answer> answers)
        {
            Clue = clue;
            Answers = answers;
        }

        /// <summary>
        /// Secondary constructor providing a reference and target category reference.
        /// </summary>
        public Question(string clue, string reference, string categoryReference)
        {
            Clue = clue;
            Reference = reference;
            CategoryReference = categoryReference;
            Subject = string.Empty;
            LeadIn = string.Empty;
            // Starts with an empty list so CorrectAnswer and Shuffle have a list to work on.
            Answers = new List<Answer>();
        }

        /// <summary>
        /// Shuffles the order of a question's answers.
        /// </summary>
        public void Shuffle()
        {
            Answers.Shuffle();
        }
    }
}
