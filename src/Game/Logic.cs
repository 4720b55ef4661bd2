/*
 * Runs one game through the Jeopardy, Double Jeopardy and Final Jeopardy rounds. Initialize
 * fetches categories, opens the first Round, shuffles its categories and builds per-round answer
 * records. After that, each clue goes through SelectCategoryAndQuestion and then one of
 * AnswerQuestion, AnswerQuestionTimeout or PassQuestion. Scoring and round progress are handled by
 * the current Round object; this class records outcomes in RoundRecords, tracks power-up use
 * through PowerUpPool, and reports each step to the registered subscribers via Notify. Every
 * answer path except a wrong answer under Double Chance ends in DoOnQuestionEnd, which fires
 * EndGame and any OnRoundComplete callback once the round is over.
 */
using System;
using System.Collections.Generic;
using Fabric.Crashlytics;
using UnityEngine;
using Model;
using Utilities;

namespace Game
{
    public class Logic
    {
        public enum RoundType { Jeopardy = 0, DoubleJeopardy = 1, FinalJeopardy = 2 }

        public enum QuestionSelectionState { DailyDouble = 0, Normal = 1, Rejected = 2 }

        /// <summary>
        /// Rounds in play order, the same sequence NextRoundType follows.
        /// </summary>
        public static readonly RoundType[] GameRounds = new[] { RoundType.Jeopardy, RoundType.DoubleJeopardy, RoundType.FinalJeopardy };

        /// <summary>
        /// RoundRecords only ever receive Correct, Wrong or Pass here; TimeOut appears only as the
        /// State of result objects.
        /// </summary>
        public enum AnswerState { ToBeSeen = 0, Correct, Wrong, Pass, TimeOut }

        /// <summary>
        /// Static, so it affects every Logic instance. When set, DailyDoubleProbability reads 1,
        /// and because NextDouble is below 1 every draw then succeeds while the round is still
        /// eligible.
        /// </summary>
        public static bool MaxProbabilityDailyDouble { get; set; }

        public User User { get; set; }

        public IAIStrategy AI { get; set; }

        public List<GamePlayer> Players { get; set; }
        public IGameCategoryFetcher CategoryFetcher { get; set; }
        public IGamePlayerSorter PlayerSorter { get; set; }

        public List<PowerUp> PowerUps { get; set; }
        public PowerUpBonus PowerUpBonus { get; set; }

        public int[] JeopardyQuestionValues { get; set; }
        public int[] DoubleJeopardyQuestionValues { get; set; }

        /// <summary>
        /// The current round's categories in shuffled order. The category indexes passed to
        /// SelectCategoryAndQuestion refer to this order.
        /// </summary>
        private List<Category> currentRoundCategories;
        private Round currentRound;
        /// <summary>
        /// Set by a timeout and cleared when the next clue is selected; while it is set, CanPass is
        /// false.
        /// </summary>
        private bool hasTimedOut;
        /// <summary>
        /// Limits power-ups to one per clue; reset on each clue selection.
        /// </summary>
        private bool powerUpUsedDuringQuestion;
        private double dailyDoubleProbability;
        private int wagerIncrement;

        /// <summary>
        /// Holds one callback per round type; registering again for the same type replaces the
        /// earlier callback.
        /// </summary>
        private Dictionary<RoundType, Action> onRoundCompleteCallbacks = new Dictionary<RoundType, Action>();
        private List<IModelSubscriber> subscribers = new List<IModelSubscriber>();
        /// <summary>
        /// Used only for the Daily Double draw in EligibleForDailyDouble.
        /// </summary>
        private System.Random rand = Talrerix.GetRand();

        public bool CanPass { get { return !InDailyDoubleMode && !InFinalJeopardy && !hasTimedOut; } }

        public Dictionary<RoundType, RoundQuestionAnswerRecord> RoundRecords { get; private set; }

        public Logic()
        {
        }

        public Logic.AnswerState LastAnswerState
        {
            // Reads the record of the current round, so it is only valid after Initialize.
            get { return RoundRecords[CurrentRoundType].Latest; }
        }

        /// <summary>
        /// Highest Difficulty among clues selected since PopulateCategories. The Final Jeopardy
        /// question is the first one at least this hard.
        /// </summary>
        public int MostDifficultQuestionSelected { get; private set; }

        public CategoriesByRound Categories { get; private set; }
        public PowerUpPool PowerUpPool { get; private set; }

        public bool HasUsedPowerUpDuringGame { get; private set; }

        public bool InDailyDoubleMode { get { return currentRound.InDailyDoubleMode; } }
        public bool InDoubleJeopardy { get { return CurrentRoundType == RoundType.DoubleJeopardy; } }
        public bool InFinalJeopardy { get { return CurrentRoundType == RoundType.FinalJeopardy; } }

        /// <summary>
        /// Besides the end of Final Jeopardy, the game also ends when Double Jeopardy finishes with
        /// the current player at zero or below, because TransitionToNextRound enters Final Jeopardy
        /// only with positive winnings.
        /// </summary>
        public bool GameOver { get { return CurrentRoundIsOver && (InFinalJeopardy || (InDoubleJeopardy && !(CurrentPlayer.TotalWinnings > 0))); } }
        public bool WaitingForNewAnswer { get; private set; }
        public bool CurrentRoundIsOver { get { return currentRound.RoundIsOver(); } }

        public Logic.RoundType CurrentRoundType { get { return currentRound.RoundType; } }

        public Logic.RoundType NextRoundType
        {
            get
            {
                switch (CurrentRoundType)
                {
                    case RoundType.Jeopardy:
                        return RoundType.DoubleJeopardy;
                    case RoundType.DoubleJeopardy:
                        return RoundType.FinalJeopardy;
                    // From Final Jeopardy the sequence wraps back to Jeopardy.
                    default:
                        return RoundType.Jeopardy;
                }
            }
        }

        public int CurrentQuestionValue { get; private set; }

        public int CurrentWager { get { return currentRound.WagerAmount; } set { currentRound.WagerAmount = value; } }

        public int TotalQuestionsInRound { get { return currentRound.TotalQuestions; } }
        public int QuestionsRemainingInRound { get { return currentRound.QuestionsRemaining; } }
        /// <summary>
        /// One-based position of the clue in the round. For example, with 30 total and 28 remaining
        /// this gives 3.
        /// </summary>
        public int CurrentQuestionNumber { get { return TotalQuestionsInRound - QuestionsRemainingInRound + 1; } }

        public GamePlayer CurrentPlayer { get; private set; }

        public int[] QuestionValues
        {
            get
            {
                if (InFinalJeopardy)
                {
                    // Final Jeopardy has no value table, so callers such as MaxWager and
                    // TakeAIPlayerTurns branch around this property.
                    throw new JeopardyException.InvalidAccessException("Current RoundType does not contain QuestionValues.");
                }
                return CurrentRoundType == RoundType.Jeopardy ? JeopardyQuestionValues : DoubleJeopardyQuestionValues;
            }
        }

        /// <summary>
        /// Offers only the first categories_per_round entries of the shuffled list; GetRange throws
        /// if the round has fewer categories than that.
        /// </summary>
        public List<Category> CurrentlySelectableCategories { get { return currentRoundCategories.GetRange(0, SettingsStore.GetInt("categories_per_round")); } }

        public Category SelectedCategory { get; private set; }
        public Question SelectedQuestion { get; private set; }

        public int CurrentWagerIndex { get; private set; }
        public int CurrentQuestionIndex { get; private set; }
        public int CurrentCategoryIndex { get; private set; }
        public int IndexOfLastAnswerSelected { get; private set; }

        public double DailyDoubleProbability { get { return MaxProbabilityDailyDouble ? 1d : dailyDoubleProbability; } set { dailyDoubleProbability = value; } }

        /// <summary>
        /// One-based rank in PlayerSorter order, so ties between the player and an AI follow that
        /// sorter's tie rule.
        /// </summary>
        public int PlayerRank { get { return GetSortedPlayersByWinnings().IndexOf(CurrentPlayer) + 1; } }

        public int MinWager
        {
            get { return CurrentRoundType == RoundType.FinalJeopardy ? SettingsStore.GetInt("minimum_wager_amount_final_round") : SettingsStore.GetInt("minimum_wager_amount"); }
        }

        public int WagerIncrement { get { return wagerIncrement; } }

        /// <summary>
        /// In Final Jeopardy the cap is the player's winnings. Otherwise it is the larger of the
        /// winnings and the last entry of QuestionValues, so a player holding 200 with values
        /// ending in 1000 may still wager 1000.
        /// </summary>
        public int MaxWager
        {
            get
            {
                if (InFinalJeopardy)
                {
                    return CurrentPlayer.TotalWinnings;
                }
                int playerWinnings = CurrentPlayer.TotalWinnings;
                int highestPossibleQuestionValue = QuestionValues[QuestionValues.Length - 1];

                return Math.Max(playerWinnings, highestPossibleQuestionValue);
            }
        }

        /// <summary>
        /// Each read makes a fresh random draw, and it succeeds only if the Round still allows a
        /// Daily Double.
        /// </summary>
        private bool EligibleForDailyDouble { get { return currentRound.EligibleForDailyDouble && rand.NextDouble() < DailyDoubleProbability; } }

        /// <summary>
        /// Players (non-empty), CategoryFetcher and AI must be set beforehand. Categories are
        /// fetched before the Round is created and shuffled, because RandomizeCategoriesForRound
        /// reads both Categories and CurrentRoundType.
        /// </summary>
        public void Initialize()
        {
            PopulateCategories();
            currentRound = new Round(RoundType.Jeopardy);

            RandomizeCategoriesForRound();

            CurrentPlayer = Players[0];
            PowerUpPool = new PowerUpPool(this);
            wagerIncrement = SettingsStore.GetInt("wager_increment");
            DailyDoubleProbability = SettingsStore.GetFloat("daily_double_probability");
            // One answer record per round type, sized by the per-round question counts in
            // settings.
            RoundRecords = new Dictionary<RoundType, RoundQuestionAnswerRecord>() {
                { RoundType.Jeopardy, new RoundQuestionAnswerRecord(SettingsStore.GetInt("questions_per_round")) },
                { RoundType.DoubleJeopardy, new RoundQuestionAnswerRecord(SettingsStore.GetInt("questions_per_round")) },
                { RoundType.FinalJeopardy, new RoundQuestionAnswerRecord(SettingsStore.GetInt("questions_per_final_round")) }
            };

            ResetPlayerWinnings();

            AI.Assign();
        }
        public void AddSubscriber(IModelSubscriber subscriber) { subscribers.Add(subscriber); }

        /// <summary>
        /// Returns 0 when the player is not in the list, because IndexOf gives -1.
        /// </summary>
        public int GetRankOfPlayer(GamePlayer player)
        {
            return GetSortedPlayersByWinnings().IndexOf(player) + 1;
        }

        /// <summary>
        /// Returns every collectible reference only when a bonus affecting collectibles is active;
        /// otherwise it returns an empty list, not null.
        /// </summary>
        public List<string> GetRevealedSubjects()
        {
            if (PowerUpBonus != null && PowerUpBonus.BonusType.AffectsCollectibles())
            {
                return new List<string>(CollectibleStore.AllReferences());
            }
            return new List<string>();
        }

        /// <summary>
        /// A null SelectedQuestion is what lets the next SelectCategoryAndQuestion proceed, so
        /// callers must clear the selection between clues.
        /// </summary>
        public void ClearSelectedCategoryAndQuestion()
        {
            SelectedCategory = null;
            SelectedQuestion = null;
            CurrentQuestionIndex = -1;
            CurrentWagerIndex = -1;
        }
        public void PopulateCategories()
        {
            MostDifficultQuestionSelected = 0;
            Categories = CategoryFetcher.Populate(null);
        }
        /// <summary>
        /// Rejects the call while a clue is still selected. The wager index doubles as the question
        /// index within the chosen category.
        /// </summary>
        public QuestionSelectionState SelectCategoryAndQuestion(int categoryIndex, int wagerIndex)
        {
            if (SelectedQuestion != null)
            {
                return QuestionSelectionState.Rejected;
            }

            hasTimedOut = false;
            IndexOfLastAnswerSelected = -1;

            CurrentWagerIndex = wagerIndex;
            CurrentCategoryIndex = categoryIndex;
            CurrentQuestionIndex = wagerIndex; // same -- questions and wagers are linked 1:1

            SelectedCategory = currentRoundCategories[categoryIndex];
            SelectedQuestion = SelectedCategory.Questions[CurrentQuestionIndex];

            MostDifficultQuestionSelected = Math.Max(MostDifficultQuestionSelected, SelectedQuestion.Difficulty);

            // Both of these run before the Daily Double draw, so the wager starts at the clue
            // value; subscribers get EndClueWager before ChooseClue.
            SetQuestionValue(CurrentWagerIndex);
            SetWagerAmount(CurrentWagerIndex);

            powerUpUsedDuringQuestion = false;

            // On a successful draw the round is flagged as having used its Daily Double and enters
            // Daily Double mode, which changes the return value and blocks passing.
            if (EligibleForDailyDouble)
            {
                currentRound.DailyDoubleUsed = true;
                currentRound.InDailyDoubleMode = true;
            }

            CategoryAndQuestionStore.SetQuestionSeen(SelectedQuestion);

            Notify(s => s.ChooseClue(this, SelectedCategory));

            return InDailyDoubleMode ? QuestionSelectionState.DailyDouble : QuestionSelectionState.Normal;
        }

        /// <summary>
        /// Returns true on a tie as well, since GetTopPlayers keeps every player tied for the lead.
        /// </summary>
        public bool PlayerWon()
        {
            return GetTopPlayers().Contains(CurrentPlayer);
        }

        /// <summary>
        /// Single pass that keeps every player equal to the best seen so far. For winnings 500,
        /// 800, 800 the list goes [p0], then [p1], then [p1, p2]. Requires at least one player.
        /// </summary>
        public List<GamePlayer> GetTopPlayers()
        {
            List<GamePlayer> topPlayers = new List<GamePlayer>();

            GamePlayer playerToBeat = Players[0];
            topPlayers.Add(playerToBeat);

            for (int i = 1; i < Players.Count; i++)
            {
                if (Players[i].TotalWinnings == playerToBeat.TotalWinnings)
                {
                    topPlayers.Add(Players[i]);
                }
                else if (Players[i].TotalWinnings > playerToBeat.TotalWinnings)
                {
                    playerToBeat = Players[i];
                    topPlayers.Clear();
                    topPlayers.Add(playerToBeat);
                }
            }

            return topPlayers;
        }

        public List<GamePlayer> GetSortedPlayersByWinnings()
        {
            return PlayerSorter.Sort(Players);
        }

        public AnswerQuestionResult AnswerQuestion(Answer answer)
        {
            // Captured before the Round updates its state, so the result reflects the clue as it
            // was when answered.
            bool wasDailyDouble = InDailyDoubleMode;
            int questionNumber = CurrentQuestionNumber;

            bool doubleChanceActive = PowerUpPool.HasPowerUp(PowerUpType.DoubleChance);
            bool noDollarsLossActive = PowerUpPool.HasPowerUp(PowerUpType.NoPenalty);
            bool questionDoublerActive = PowerUpPool.HasPowerUp(PowerUpType.QuestionPriceDoubler);

            var answerQuestionResultBuilder = currentRound.AnswerQuestion(CurrentPlayer, answer, doubleChanceActive, noDollarsLossActive, questionDoublerActive);

            // The builder is built once here just to read Correct, then extended and built again
            // below.
            bool wasCorrect = answerQuestionResultBuilder.Build().Correct;

            PowerUpType powerUpType = PowerUpPool.GetActiveType();

            var result = answerQuestionResultBuilder
                .PowerUpUsed(powerUpType)
                .QuestionNumber(questionNumber)
                .WasDailyDouble(wasDailyDouble)
                .Category(SelectedCategory)
                .Question(SelectedQuestion)
                .Build();
            // Only a correct answer gets this notification, and it is sent before the record is
            // written.
            if (wasCorrect)
            {
                Notify(s => s.AnswerCompleteBeforeResetForNextClue(this, result));
            }

            // A wrong answer under Double Chance leaves the record unwritten and the clue open, so
            // the same clue can be answered again.
            if (doubleChanceActive && !wasCorrect)
            {
                WaitForNewAnswer(answer);
            }
            else
            {
                // Indexed by the round's QuestionsAnswered as it stands after
                // Round.AnswerQuestion.
                RoundRecords[CurrentRoundType].QuestionNumberStates[currentRound.QuestionsAnswered] = wasCorrect ? AnswerState.Correct : AnswerState.Wrong;
            }

            Notify(s => s.AnswerComplete(this, result));

            // Skipped in the Double Chance retry case, so Daily Double mode and the power-up pool
            // survive into the second attempt.
            if (!doubleChanceActive || wasCorrect)
            {
                DoOnQuestionEnd();
            }

            // Set after the notifications, so subscribers still see the previous value (-1 on a
            // first answer). It is -1 if the answer is not among the question's Answers.
            IndexOfLastAnswerSelected = SelectedQuestion.Answers.IndexOf(answer);

            return result;
        }

        public AnswerQuestionResult AnswerQuestionTimeout()
        {
            AnswerQuestionResultBuilder answerQuestionResultBuilder = new AnswerQuestionResultBuilder();
            answerQuestionResultBuilder
                .Category(SelectedCategory)
                .Question(SelectedQuestion);

            int currentQuestionNumber = CurrentQuestionNumber;
            bool wasDailyDouble = InDailyDoubleMode;
            // Blocks CanPass until the next clue is selected.
            hasTimedOut = true;

            PowerUpType powerUpType = PowerUpPool.GetActiveType();

            currentRound.AnswerQuestionTimeout(CurrentPlayer);

            // Must be computed before DoOnQuestionEnd clears Daily Double mode. A timeout counts
            // as Wrong on a Daily Double or in Final Jeopardy, and as Pass otherwise.
            bool shouldSateStateAsWrong = currentRound.InDailyDoubleMode || (CurrentRoundType == RoundType.FinalJeopardy);
            RoundRecords[CurrentRoundType].QuestionNumberStates[currentRound.QuestionsAnswered] = shouldSateStateAsWrong ? AnswerState.Wrong : AnswerState.Pass;

            var result = answerQuestionResultBuilder
                .State(AnswerState.TimeOut)
                .PowerUpUsed(powerUpType)
                .QuestionNumber(currentQuestionNumber)
                .WasDailyDouble(wasDailyDouble)
                .PointsEarned(0)
                .Build();

            Notify(s => s.AnswerTimeout(this, result));

            DoOnQuestionEnd();
            // Runs after the subscribers and round-end handling have already seen the winnings.
            CurrentPlayer.ResetPreviousWinnings();
            return result;
        }

        /// <summary>
        /// Records a Pass with zero points and ends the clue the same way a timeout does. It does
        /// not consult CanPass itself.
        /// </summary>
        public AnswerQuestionResult PassQuestion()
        {
            AnswerQuestionResultBuilder answerQuestionResultBuilder = new AnswerQuestionResultBuilder();
            answerQuestionResultBuilder
                .Category(SelectedCategory)
                .Question(SelectedQuestion);

            int currentQuestionNumber = CurrentQuestionNumber;
            bool wasDailyDouble = InDailyDoubleMode;

            PowerUpType powerUpType = PowerUpPool.GetActiveType();

            currentRound.PassQuestion();
            RoundRecords[CurrentRoundType].QuestionNumberStates[currentRound.QuestionsAnswered] = AnswerState.Pass;

            var result = answerQuestionResultBuilder
                .State(AnswerState.TimeOut)
                .PowerUpUsed(powerUpType)
                .QuestionNumber(currentQuestionNumber)
                .PointsEarned(0)
                .WasDailyDouble(wasDailyDouble)
                .Build();

            Notify(s => s.AnswerPass(this, result));

            DoOnQuestionEnd();
            CurrentPlayer.ResetPreviousWinnings();
            return result;
        }
        /// <summary>
        /// Starts from the rounded midpoint between the limits. If that is not above MinWager, for
        /// example when the player has little to risk, the wager jumps to MaxWager instead.
        /// </summary>
        public void SetToDefaultWager()
        {
            CurrentWager = Talrerix.IntegerMidpoint(MinWager, MaxWager).RoundTo(wagerIncrement);

            if (CurrentWager <= MinWager)
            {
                CurrentWager = MaxWager;
            }
        }
        /// <summary>
        /// The minimum is applied last, so it wins when MaxWager is below MinWager. With Min 5, Max
        /// 0 and an amount of 100: min(0, 100) gives 0, then max(0, 5) gives 5.
        /// </summary>
        public void ChangeWager(int amount)
        {
            CurrentWager = Math.Min(MaxWager, amount);
            CurrentWager = Math.Max(CurrentWager, MinWager);
        }
        /// <summary>
        /// The argument is an amount in Final Jeopardy or Daily Double mode, and otherwise an index
        /// into QuestionValues; with values {200, 400, 600}, index 2 sets 600.
        /// </summary>
        public void SetWagerAmount(int questionIndexOrAmount)
        {
            currentRound.WagerAmount = InFinalJeopardy || InDailyDoubleMode ? questionIndexOrAmount : QuestionValues[questionIndexOrAmount];
            Notify(s => s.EndClueWager(this));
        }
        public void SetQuestionValue(int questionIndex)
        {
            // Final Jeopardy clues carry no face value.
            CurrentQuestionValue = InFinalJeopardy ? 0 : QuestionValues[questionIndex];
        }
        /// <summary>
        /// Takes the first question, in list order, whose difficulty is at least
        /// MostDifficultQuestionSelected. If none exists, it logs to Crashlytics and falls back to
        /// HighestDifficultyQuestion.
        /// </summary>
        public void SelectFinalJeopardyQuestion()
        {
            SelectedCategory = Categories.GetFinalJeopardyCategory();
            SelectedQuestion = SelectedCategory.Questions.Find(q => q.Difficulty >= MostDifficultQuestionSelected);
            if (SelectedQuestion == null)
            {
                Crashlytics.RecordCustomException("LogicFinalJeopardyQuestionNull", "The selected Final Jeopardy question was NULL.", StackTraceHelper.GetStackTraceString(2));
                SelectedQuestion = SelectedCategory.HighestDifficultyQuestion();
            }
            CategoryAndQuestionStore.SetQuestionSeen(SelectedQuestion);
        }
        /// <summary>
        /// Replaces and reshuffles the current round's categories. In Final Jeopardy it also
        /// reselects the question from the first new category, falling back to that category's last
        /// question.
        /// </summary>
        public void SetCategoriesForCurrentRound(List<Category> newCategories)
        {
            Categories.SetCategories(CurrentRoundType, newCategories);

            RandomizeCategoriesForRound();

            if (CurrentRoundType == RoundType.FinalJeopardy)
            {
                SelectedCategory = newCategories[0];
                SelectedQuestion = SelectedCategory.Questions.Find(q => q.Difficulty >= MostDifficultQuestionSelected);
                if (SelectedQuestion == null)
                {
                    SelectedQuestion = SelectedCategory.Questions[SelectedCategory.Questions.Count - 1];
                }
                CategoryAndQuestionStore.SetQuestionSeen(SelectedQuestion);
            }
        }
        /// <summary>
        /// Uses the same conditions as TransitionToNextRound; it is always false in Final Jeopardy.
        /// </summary>
        public bool CanPlayNextRound()
        {
            if (CurrentRoundType == RoundType.Jeopardy)
            {
                return true;
            }

            if (InDoubleJeopardy && CurrentPlayer.TotalWinnings > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// A new Round resets per-round state. Categories are reshuffled only for Double Jeopardy;
        /// the Final Jeopardy clue comes from SelectFinalJeopardyQuestion.
        /// </summary>
        public bool TransitionToNextRound()
        {
            bool transitioned = false;

            if (CurrentRoundType == RoundType.Jeopardy)
            {
                currentRound = new Round(RoundType.DoubleJeopardy);
                RandomizeCategoriesForRound();
                transitioned = true;
            }
            else if (InDoubleJeopardy && CurrentPlayer.TotalWinnings > 0)
            {
                currentRound = new Round(RoundType.FinalJeopardy);
                transitioned = true;
            }

            if (transitioned)
            {
                Notify(s => s.TransitionToNextRound(this));
            }

            return transitioned;
        }
        /// <summary>
        /// Refused after a power-up on this clue or in Final Jeopardy. The used slot is set to null
        /// rather than removed, so the other indexes keep their positions.
        /// </summary>
        public bool UsePowerUp(PowerUpType type, int indexToRemove)
        {
            if (powerUpUsedDuringQuestion)
            {
                return false;
            }

            if (InFinalJeopardy)
            {
                return false;
            }

            PowerUps[indexToRemove] = null;
            PowerUpPool.Add(type);

            powerUpUsedDuringQuestion = true;
            HasUsedPowerUpDuringGame = true;

            PowerUpStore.MarkUsed(type);

            Notify(s => s.UsePowerUp(this, type));

            return powerUpUsedDuringQuestion;
        }

        public void OnRoundComplete(RoundType type, Action onComplete)
        {
            onRoundCompleteCallbacks[type] = onComplete;
        }

        public List<AIPlayerMoveResult> TakeAIPlayerTurns()
        {
            // Passes an empty array in Final Jeopardy, because QuestionValues throws there.
            return AI.TakePlayerTurns(InFinalJeopardy ? new int[] { } : QuestionValues, currentRound);
        }

        // Game Methods

        private void RandomizeCategoriesForRound()
        {
            // Shuffles the list returned by Categories in place.
            currentRoundCategories = Categories.GetCategories(CurrentRoundType);
            currentRoundCategories.Shuffle();
        }

        private void ResetPlayerWinnings()
        {
            foreach (GamePlayer player in Players)
            {
                player.ResetWinnings();
            }
        }

        /// <summary>
        /// Does nothing until the round is over. EndGame is sent before the round-complete
        /// callback.
        /// </summary>
        private void DoOnRoundEnd()
        {
            if (CurrentRoundIsOver)
            {
                if (GameOver)
                {
                    Notify(s => s.EndGame(this));
                }

                Action callback;
                if (onRoundCompleteCallbacks.TryGetValue(CurrentRoundType, out callback))
                {
                    callback();
                }
            }
        }

        private void WaitForNewAnswer(Answer answer = null)
        {
            // Keeps the clue open for a second answer; the chosen answer is handed to PowerUpPool
            // for Double Chance handling.
            WaitingForNewAnswer = true;
            if (answer != null)
            {
                PowerUpPool.HandleDoubleChance(answer);
            }
        }

        /// <summary>
        /// Clears Daily Double mode and the pool before the round-end check, so EndGame subscribers
        /// see the cleared state. The selected clue is not cleared here.
        /// </summary>
        private void DoOnQuestionEnd()
        {
            currentRound.InDailyDoubleMode = false;
            WaitingForNewAnswer = false;

            PowerUpPool.Reset();

            DoOnRoundEnd();
        }

        private void Notify(Action<IModelSubscriber> notify)
        {
            // Notifies subscribers in registration order.
            for (int i = 0; i < subscribers.Count; i++)
            {
                notify(subscribers[i]);
            }
        }
    }
}
