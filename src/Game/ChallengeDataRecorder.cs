/*
 * Records a played game as challenge data for other players to replay. CaptureCategories snapshots
 * the board's category and question references. Each answer, timeout or pass event appends one
 * move. EndGame stores the final score and, when recipients were given, sends the assembled
 * ChallengeDatum to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;

namespace Game
{
    public class ChallengeDataRecorder : DefaultModelSubscriber
    {
        public int FinalScore {
            get;
            private set;
        }

        public string StageReference {
            get;
            set;
        }

        public ChallengeDatumCategory[] Content {
            get;
            private set;
        }

        /// <summary>
        /// Returns a new array on each read, so callers cannot alter the recorded moves.
        /// </summary>
        public ChallengeDatumMove[] Moves {
            get {
                return moves.ToArray ();
            }
        }

        public ChallengeDatum ChallengeDatum {
            get {
                // Built fresh on each read from the current fields; FinalScore stays 0 until
                // EndGame runs.
                return new ChallengeDatum(Content, Moves, FinalScore, StageReference, default(DateTime), null);
            }
        }

        /// <summary>
        /// When this is null, EndGame records the score but sends nothing.
        /// </summary>
        private List<string> challengeRecipients;

        public ChallengeDataRecorder (List<string> challengeRecipients = null)
        {
            this.challengeRecipients = challengeRecipients;
        }

        /// <summary>
        /// Content is laid out as the Jeopardy categories, then the DoubleJeopardy categories, then
        /// a single final category in the last slot, which EndClueWager relies on. Throws if the
        /// final-round list is empty.
        /// </summary>
        public void CaptureCategories(CategoriesByRound categoriesByRound)
        {
            List<Category> cats = new List<Category> ();
            cats.AddRange (categoriesByRound.GetJeopardyCategories ());
            cats.AddRange (categoriesByRound.GetDoubleJeopardyCategories ());

            cats.Add (categoriesByRound.GetFinalJeopardyCategory ());

            Content = new ChallengeDatumCategory[cats.Count];

            for (int c = 0; c < cats.Count; c++) {
                Category cat = cats [c];
                // Question references keep the category's question order, so replay can match them
                // by position.
                string[] questionRefs = new string[cat.Questions.Count];

                for (int q = 0; q < cat.Questions.Count; q++) {
                    questionRefs [q] = cat.Questions [q].Reference;
                }

                Content [c] = new ChallengeDatumCategory (cat.Reference, questionRefs);
            }
        }

        private List<ChallengeDatumMove> moves = new List<ChallengeDatumMove>();

        public override void AnswerComplete (Logic model, AnswerQuestionResult result)
        {
            // A pass made while the DoubleChance power-up is active records no move.
            if (result.PowerUpUsed == PowerUpType.DoubleChance && result.AnswerState == Logic.AnswerState.Pass) {
                return;
            }

            bool questionPriceDoubled = result.PowerUpUsed == PowerUpType.QuestionPriceDoubler;
            moves.Add(new ChallengeDatumMove(result.PointsEarned, result.WasDailyDouble, questionPriceDoubled));
        }

        public override void AnswerTimeout (Logic model, AnswerQuestionResult result)
        {
            bool questionPriceDoubled = result.PowerUpUsed == PowerUpType.QuestionPriceDoubler;
            moves.Add(new ChallengeDatumMove(result.PointsEarned, result.WasDailyDouble, questionPriceDoubled));
        }

        public override void AnswerPass (Logic model, AnswerQuestionResult result)
        {
            bool questionPriceDoubled = result.PowerUpUsed == PowerUpType.QuestionPriceDoubler;
            // Passes always record WasDailyDouble as false, whatever the result says.
            moves.Add(new ChallengeDatumMove(result.PointsEarned, false, questionPriceDoubled));
        }

        public override void EndClueWager(Logic model)
        {
            // Only acts in the final round and only after CaptureCategories has filled Content.
            if (!model.InFinalJeopardy || Content == null) {
                return;
            }

            int lastContent = Content.Length - 1;
            // If the selected category matches the recorded final category, that entry is cut down
            // to the one question actually played.
            if (Content [lastContent].CategoryReference == model.SelectedCategory.Reference) {
                Content[lastContent] = new ChallengeDatumCategory(model.SelectedCategory.Reference, new string[] { model.SelectedQuestion.Reference });
            }
        }

        public override void EndGame (Logic model)
        {
            // Set before sending so the ChallengeDatum built for recipients carries the final
            // score.
            FinalScore = model.CurrentPlayer.TotalWinnings;
            if (challengeRecipients != null) {
                ChallengeStore.SendChallenges(challengeRecipients, ChallengeDatum);
            }
        }
    }
}
