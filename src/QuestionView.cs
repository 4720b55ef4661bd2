/*
 * Drives the on-screen question: the clue, category, wager, collectible, answer buttons, pass
 * button, timer and power-ups, all held in serialized child components. Setup stores the game
 * model and fills every view for the selected question, and the other public methods are called
 * afterwards by game flow. Setup must run before InitializePowerUps and before any answer is
 * clicked, because both read the stored model. Answer clicks go through ClickAnswer, which locks
 * the UI, reports the choice through onSelect and updates the wager shield from the result.
 * PlayAnimations keeps answers and power-ups locked until the intro animation has finished.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;
using Question = Model.Question;
using Answer = View.Answer;
using PowerUp = View.PowerUp;
using TMPro;

public class QuestionView : MonoBehaviour
{
    [SerializeField] private GameObject answerPrefab;
    [SerializeField] private GameObject answersContainer;
    [SerializeField] private View.PassButton passButton;
    [SerializeField] private Timer timer;
    [SerializeField] private Grandpa grandpa;
    [SerializeField] private RoundHeader roundHeader;
    [SerializeField] private QuestionCollectible collectible;
    [SerializeField] private QuestionWager wager;
    [SerializeField] private QuestionViewAnimator animator;
    [SerializeField] private PowerUps powerUps;
    [SerializeField] private Text leadInText;
    [SerializeField] private Text categoryText;
    [SerializeField] private WarningGlow warningGlow;
    [SerializeField] private TextMeshProUGUI eventPointsText;
    [SerializeField] private RectTransform eventPointsTransform;
    [SerializeField] private Image eventPointsIcon;

    private float startTime;
    private Game.Logic model;
    private List<Answer> answerScripts = new List<Answer>();
    private List<PowerUpType> powerUpTypes;
    
    public PowerUp FirstPowerUp
    {
        get { return powerUps.FirstPowerUp; }
    }

    public GameObject PowerUps
    {
        get { return powerUps.gameObject; }
    }

    /// <summary>
    /// Fills the views from model.SelectedQuestion and model.SelectedCategory and returns the
    /// answer views. Answers come back disabled because InitializeAnswers is called with its
    /// default, while the pass button is made interactable.
    /// </summary>
    public List<Answer> Setup(Game.Logic model, IGameTheme theme, Func<Model.Answer, AnswerQuestionResult> onSelect)
    {
        this.model = model;

        grandpa.Say(model.SelectedQuestion.Clue);
        categoryText.text = model.SelectedCategory.Name;
        leadInText.text = model.SelectedQuestion.LeadIn;

        collectible.Initialize(theme.CollectibleForQuestion());
        wager.Set(model.CurrentWager, theme);

        // Answer views are reused on later questions with the same number of answers and rebuilt
        // otherwise. Collectible copies from the previous question are cleared after setup.
        var answerScripts = InitializeAnswers(model.SelectedQuestion.Answers, onSelect);
        passButton.Interactable = true;
        warningGlow.Init(model.SelectedQuestion);
        collectible.Reset();

        theme.SetupEventIcon(eventPointsTransform.gameObject, eventPointsIcon, eventPointsText);

        return answerScripts;
    }

    /// <summary>
    /// Activating leaves everything locked, so no answer, power-up or pass can be used until
    /// something enables it again, such as the end of PlayAnimations.
    /// </summary>
    public void Activate()
    {
        gameObject.SetActive(true);
        DisableUI();
    }

    public void Refresh(Game.Logic model, Func<Model.Answer, AnswerQuestionResult> onSelect)
    {
        // Passing false keeps the current enabled state of reused answer views; only their content
        // is updated.
        InitializeAnswers(model.SelectedQuestion.Answers, onSelect, false);
    }

    public void InitializeTimer(Question question, UnityAction doOnEnd, UnityAction doOnHalfDone)
    {
        timer.Initialize(question, doOnEnd, doOnHalfDone);
    }

    public void StartTimer(float buffer)
    {
        timer.StartUp(buffer);
    }

    public void DisableTimer()
    {
        timer.Disable();
    }

    public void SetRoundHeader(Game.Logic.RoundType type)
    {
        roundHeader.Set(type, false);
    }

    public void SetupPassButton(UnityEngine.Events.UnityAction passAction)
    {
        // DisableUI runs at once so nothing can be pressed during the delay, and passAction runs
        // JButton.PopDuration later.
        passButton.SetAction(() =>
        {
            DisableUI();
            this.Schedule(JButton.PopDuration, passAction);
        });
    }

    public void EnablePassButton()
    {
        passButton.Enable();
    }

    public void DisablePassButton()
    {
        passButton.Disable();
    }

    public List<Answer> InitializeAnswers(List<Model.Answer> answers, Func<Model.Answer, AnswerQuestionResult> onSelect, bool disableAnswers = true)
    {
        // The reuse path runs only when the new question has as many answers as the existing
        // views. The click handlers bound at creation stay in place, including the onSelect they
        // captured.
        if (answerScripts.Count != answers.Count)
        {
            // For example, four existing views and a three-answer question: all four are destroyed
            // and three new ones are built in the else branch.
            foreach (var oldScript in answerScripts)
            {
                Destroy(oldScript.gameObject);
            }

            answerScripts.Clear();
        }

        // A count of zero here means the list was just cleared or never filled, so new views are
        // built; an empty answers list builds none.
        if (answerScripts.Count > 0)
        {
            for (var i = 0; i < answers.Count; i++)
            {
                var script = answerScripts[i];
                script.UpdateView(answers[i]);
                if (disableAnswers)
                {
                    script.Disable();
                }
            }
        }
        else
        {
            foreach (var answer in answers)
            {
                var answerObject = Instantiate(answerPrefab);
                answerObject.transform.SetParent(answersContainer.transform, false);
                var script = answerObject.GetComponent<Answer>();
                script.SetContent(answer);
                // The handler binds this view, so a click always reports the model the view holds
                // at that moment, including one set later by UpdateView.
                script.OnClick(ClickAnswer(onSelect, script));
                if (disableAnswers)
                {
                    script.Disable();
                }

                answerScripts.Add(script);
            }
        }

        // This is the field list itself, so callers hold a live reference that changes when views
        // are rebuilt.
        return answerScripts;
    }

    public void ShowAnswerResult(Model.Answer selectedAnswer)
    {
        Answer selectedAnswerScript = null, correctAnswerScript = null;
        warningGlow.TurnOff();
        // The selected view is matched to selectedAnswer with ==; if several views are marked
        // correct, the last one wins.
        foreach (var script in answerScripts)
        {
            if (script.AnswerModel == selectedAnswer)
            {
                selectedAnswerScript = script;
            }
            if (script.AnswerModel.Correct)
            {
                correctAnswerScript = script;
            }
        }
        // An answer that matches no view gets no feedback, though the warning glow is still turned
        // off.
        if (selectedAnswerScript == null)
        {
            return;
        }

        selectedAnswerScript.ShowCheckboxFromTap();
        if (!selectedAnswer.Correct)
        {
            // On a wrong pick the correct answer is revealed a quarter second after the tapped
            // checkbox.
            StartCoroutine(Gilbert.Wait(0.25f, correctAnswerScript.AutomaticAnswerReveal));
        }
    }

    public void RevealCorrectAnswer()
    {
        warningGlow.TurnOff();
        foreach (var script in answerScripts)
        {
            // AutomaticAnswerReveal is called on every view, not only the correct one.
            script.AutomaticAnswerReveal();
        }
    }

    public void OnExtraTime()
    {
        // The extra-time amount comes from the settings store under this key, with null as the
        // fallback, and is handed to the timer freeze.
        var amount = SettingsStore.GetFloat("powerup_extra_time_amount", null);
        timer.StartFreeze(amount, true);
    }

    public void OnPauseTimer()
    {
        // Pause and unpause are a pair: StartFreeze with null and false here, EndFreeze with false
        // in OnUnPauseTimer.
        timer.StartFreeze(null, false);
    }

    public void OnUnPauseTimer()
    {
        timer.EndFreeze(false);
    }

    public void OnQuestionPriceDoubler(int oldAmount, int newAmount)
    {
        // The wager changes only after the power-up icon reaches it.
        powerUps.AnimatePowerUpTo(wager.RectTransform, () =>
        {
            wager.SetAndAnimate(oldAmount, newAmount);
        });
    }

    public void OnCollectibleMultiply(int multiplier)
    {
        // The existing collectible counts as one, so a multiplier of 3 spawns 2 copies flying from
        // the selected power-up; 1 or less spawns none.
        collectible.AddCopiesOfCollectible(multiplier - 1, powerUps.SelectedPowerUp.RectTransform);
    }

    public void OnNoPenalty()
    {
        powerUps.AnimatePowerUpTo(wager.RectTransform, () =>
        {
            wager.DisplayShield();
        });
    }

    public void OnDoubleChance()
    {
        foreach (var script in answerScripts)
        {
            // These glows stay until an answer is clicked, where ClickAnswer hides them all.
            script.ShowGlow();
        }
    }

    public void AddToCollectibleMultiplier(int multiplier)
    {
        collectible.AddToMultiplier(multiplier);
    }

    public void InitializePowerUps(List<Model.PowerUp> powerUpModels, Func<PowerUpType, int, bool> powerUpAction)
    {
        // The list is rebuilt on each call and later passed to the animator in PlayAnimations; a
        // null model in a slot is recorded as PowerUpType.None so indexes still line up with
        // slots.
        powerUpTypes = new List<PowerUpType>();
        for (var i = 0; i < powerUpModels.Count; i++)
        {
            var powerUpType = powerUpModels[i] != null ? powerUpModels[i].Type : PowerUpType.None;
            powerUps.Initialize(model, i, powerUpType, powerUpAction);
            powerUpTypes.Add(powerUpType);
        }
    }

    public void LockPowerUps()
    {
       powerUps.LockAll();
    }

    public void HidePowerUps()
    {
        powerUps.HideAll();
    }

    public void DisablePowerUps()
    {
        powerUps.DisableAll();
    }

    public void MakePowerUpsNotInteractableExceptForOne(PowerUp exceptedPowerUp)
    {
        powerUps.DisableInteractivityExcept(exceptedPowerUp);
    }

    public void MakeAllPowerUpsInteractable()
    {
        powerUps.EnableInteractivity();
    }

    public void DisableUI()
    {
        DisableAnswers();
        DisablePowerUps();
        passButton.Interactable = false;
    }

    public void DisableAnswers()
    {
        foreach (Answer answer in answerScripts)
        {
            answer.Disable();
        }
    }

    public void AnimateActivePowerup(Answer answer)
    {
        powerUps.AnimatePowerUpTo(answer.RectTransform);
    }

    public float PlayAnimations(UnityAction afterAnimations, bool viewHasPowerUps, float delay)
    {
        // Answers and power-up interaction stay disabled for the whole animation and are
        // re-enabled only after afterAnimations has run; the pass button is not touched here.
        var answerAnimators = answerScripts.Map(answer => answer.GetComponent<AnswerAnimator>());

        foreach (Answer answer in answerScripts)
        {
            answer.Disable();
        }

        powerUps.DisableInteractivity();

        animator.Initialize(answerAnimators, powerUpTypes, viewHasPowerUps);
        // Returns whatever animator.BeginAnimation returns for this delay.
        return animator.BeginAnimation(() =>
        {
            afterAnimations();

            foreach (Answer answer in answerScripts)
            {
                answer.Enable();
            }

            powerUps.EnableInteractivity();
        }, delay);
    }

    private UnityAction ClickAnswer(Func<Model.Answer, AnswerQuestionResult> onSelect, Answer answerView)
    {
        return () =>
        {
            // Clicks before the question's timer has started are ignored.
            if (!model.SelectedQuestion.TimerStarted)
            {
                return;
            }

            // Locking the UI before onSelect means a second tap cannot submit another answer.
            DisableUI();

            var answerResult = onSelect(answerView.AnswerModel);
            powerUps.TryAnimatePowerUpToAnswer(answerView, answerResult);

            foreach (var answer in answerScripts)
            {
                answer.HideGlow();
            }

            // An incorrect result breaks the no-penalty shield; any other result fades it out.
            if (answerResult.Incorrect)
            {
                wager.BreakShield();
            }
            else
            {
                wager.FadeOutShield();
            }
        };
    }
}
