/*
 * Drives the wagering screen shown before a question is answered. Initialize stores the model,
 * mode, theme, top bar and wager callback, and Enable must come after it: it resets the wager,
 * packs the Logic model's state into a WageringViewData, shows the view and schedules its
 * animations. The view reports back through two closures. ChangeBet lets the model apply a new bet
 * and returns the resulting wager, and Bet submits the current wager at most once per Enable.
 */
using System.Collections.Generic;
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;

namespace View
{
    public struct WageringViewData
    {
        public readonly IGameTheme Theme;
        public readonly List<GamePlayer> SortedPlayers;
        public readonly Model.Category Category;
        public readonly int TotalQuestionsInRound;
        public readonly RoundQuestionAnswerRecord QuestionAnswerRecord;
        public readonly int CurrentQuestion;
        public readonly UnityAction SubmitAction;
        /// <summary>
        /// Takes the requested bet and returns the model's CurrentWager after the change, which the
        /// view can display in place of the requested value.
        /// </summary>
        public readonly System.Func<int, int> ChangeBetAction;
        public readonly int CurrentWager;
        public readonly int MinWager;
        public readonly int MaxWager;
        public readonly int WagerIncrement;
        public readonly bool ShuffleActive;

        public WageringViewData(
           IGameTheme theme,
           List<GamePlayer> sortedPlayers,
           Model.Category category,
           RoundQuestionAnswerRecord questionAnswerRecord,
           int currentQuestion,
           int totalQuestionsInRound,
           UnityAction submitAction,
           System.Func<int, int> changeBetAction,
           int currentWager,
           int minWager,
           int maxWager,
           int wagerIncrement,
           bool shuffleActive
        )
        {
            Theme = theme;
            SortedPlayers = sortedPlayers;
            Category = category;
            QuestionAnswerRecord = questionAnswerRecord;
            CurrentQuestion = currentQuestion;
            TotalQuestionsInRound = totalQuestionsInRound;
            SubmitAction = submitAction;
            ChangeBetAction = changeBetAction;
            CurrentWager = currentWager;
            MinWager = minWager;
            MaxWager = maxWager;
            WagerIncrement = wagerIncrement;
            ShuffleActive = shuffleActive;
        }
    }

    public class WageringController : BaseController
    {
        [SerializeField]
        private WageringView view;
        [SerializeField]
        private DailyDoubleFTUEModal dailyDoubleFTUEModal;

        private TopBar topBar;
        private IGameTheme theme;
        private Logic model;
        private IMode mode;
        private UnityAction<int> wagerAction;
        /// <summary>
        /// Guards Bet against submitting twice; cleared on each Enable.
        /// </summary>
        private bool hasWagered;
        
        public Players Players
        {
            get { return view.Players; }
        }

        public virtual void Initialize(IGameTheme theme, Logic model, IMode mode, UnityAction<int> wagerAction, TopBar topBar)
        {
            this.model = model;
            this.theme = theme;
            this.mode = mode;
            this.wagerAction = wagerAction;
            this.topBar = topBar;
        }

        public virtual void Enable(string title, float animationDelay)
        {
            hasWagered = false;

            // Reset first so the CurrentWager packed into the view data and shown below is the
            // default for this question.
            model.SetToDefaultWager();
            
            // CurrentQuestion is total minus remaining: with 30 questions in the round and 12
            // remaining it is 18.
            var wageringViewData = new WageringViewData(theme, model.GetSortedPlayersByWinnings(), model.SelectedCategory,
                model.RoundRecords[model.CurrentRoundType], (model.TotalQuestionsInRound - model.QuestionsRemainingInRound),
                model.TotalQuestionsInRound, Bet(), ChangeBet(), model.CurrentWager, model.MinWager, model.MaxWager,
                model.WagerIncrement, mode.ShuffleActive);
            
            view.Initialize(title, topBar, wageringViewData);
            
            view.UpdateWagerAmount(model.CurrentWager);
            HandleAchievementSetup(model.InDailyDoubleMode);
            
            view.gameObject.SetActive(true);
            
            // The view becomes active at once, but its animations wait animationDelay seconds.
            this.Schedule(animationDelay, view.PlayAnimations);
        }

        public void Disable()
        {
            view.gameObject.SetActive(false);
        }

        private void HandleAchievementSetup(bool inDailyDouble)
        {
            // Ineligible players skip both the achievement entry and the first-daily-double
            // tutorial.
            if (!AchievementHelper.EligibleForGameFirstDailyDouble(inDailyDouble))
            {
                return;
            }

            // Registered here; the tutorial modal's submit handler marks it complete.
            PlayerAchievementStore.Add("game_first_daily_double", false);

            view.ShowDailyDoubleFTUE(ShowDailyDoubleFTUEModal);
            JeopardyLogger.DailyDoublePopupShown();
        }

        private void ShowDailyDoubleFTUEModal(DailyDoubleFTUEModalData data)
        {
            UnityAction modalSubmitAction = () =>
            {
                HideModal();
                PlayerAchievementStore.Get("game_first_daily_double").MarkComplete();
            };

            // Only Submit is mapped, so closing the tutorial through any other action leaves the
            // achievement incomplete.
            var callbacks = new Dictionary<ModalAction, UnityAction>
            {
                {ModalAction.Submit, modalSubmitAction}
            };

            ShowModal(dailyDoubleFTUEModal, data, callbacks);
        }

        private UnityAction Bet()
        {
            return () =>
            {
                if (hasWagered)
                {
                    return;
                }

                hasWagered = true;
                // Sends the model's wager at the moment of the press, including any ChangeBet
                // calls made since Enable.
                wagerAction(model.CurrentWager);
            };
        }

        private System.Func<int, int> ChangeBet()
        {
            return (bet) =>
            {
                // The model decides the resulting wager, and the view is refreshed from the
                // model's value rather than from the requested bet.
                model.ChangeWager(bet);

                view.UpdateWagerAmount(model.CurrentWager);

                return model.CurrentWager;
            };
        }
    }
}
