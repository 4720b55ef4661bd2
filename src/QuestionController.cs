/*
 * Drives one question screen. Initialize stores the model, stage, theme and the owner's callbacks,
 * and Enable must then run each time a question is shown, to set up the view, timer, pass button
 * and power-ups. Answer taps from the view go through the closure built by AnswerQuestion. That
 * closure forwards the answer to the owner's callback, then picks the timer handling, result
 * display and sound cue from the result. Timer expiry and the pass button both reveal the correct
 * answer, stop the timer and call the owner's timeout or pass callback.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;
using PowerUpFTUEHelper = Utilities.PowerUpFTUEHelper;
using Answer = Model.Answer;
using PowerUp = View.PowerUp;
using Stage = Model.Stage;

public class QuestionController : BaseController
{
    [SerializeField] private QuestionView view;

    private Stage stage;
    private Logic model;
    private IGameTheme theme;
    /// <summary>
    /// These owner callbacks are set only by Initialize and are invoked without null checks, so
    /// Initialize must run before Enable.
    /// </summary>
    private Func<Answer, AnswerQuestionResult> answerQuestionAction;
    private UnityAction timeoutAction;
    private Func<PowerUpType, int, bool> powerUpAction;
    private UnityAction passAction;

    /// <summary>
    /// Holds the answer views returned by view.Setup; Refresh does not replace this list, so OnBomb
    /// always indexes the list built by the last Enable.
    /// </summary>
    private List<global::View.Answer> answers;

    /// <summary>
    /// Set by the answer closure and cleared at the end of Enable; while it is true, the first-use
    /// power-up tutorial does nothing.
    /// </summary>
    private bool questionAnswered;

    private static bool DisplayCorrectAnswer
    {
        get { return false; }
    }

    /// <summary>
    /// False in either of the two mode flags checked here, which are the same two modes in which
    /// Enable hides the power-ups; it is passed to PlayAnimations.
    /// </summary>
    private bool ViewHasPowerUps
    {
        get { return !model.InDailyDoubleMode && !model.InFinalJeopardy; }
    }

    public void Initialize(Logic model, Stage stage, IGameTheme theme, Func<Answer, AnswerQuestionResult> answerAction, UnityAction timeoutAction,
        Func<PowerUpType, int, bool> powerUpAction, UnityAction passAction)
    {
        this.model = model;
        this.stage = stage;
        this.theme = theme;
        answerQuestionAction = answerAction;
        this.timeoutAction = timeoutAction;
        this.powerUpAction = powerUpAction;
        this.passAction = passAction;
    }

    public void Enable(float animationDelay)
    {
        view.Activate();
        // The first callback runs when the view's timer expires: it reveals the answer, stops the
        // timer and input, then reports the timeout. The second is the power-up tutorial check.
        view.InitializeTimer(model.SelectedQuestion, () =>
        {
            view.RevealCorrectAnswer();
            view.DisableTimer();
            view.DisableUI();
            timeoutAction();
            MasterAudio.FireCustomEvent("timeout", Vector3.zero);
        }, ShowFirstPowerUpFTUEIfApplicable);
        // A fresh answer closure is built here and again in every Refresh; all of them write to
        // the same questionAnswered field.
        answers = view.Setup(model, theme, AnswerQuestion());
        view.SetRoundHeader(model.CurrentRoundType);

        if (model.InFinalJeopardy)
        {
            MasterAudio.FireCustomEvent("finalJeopardyThink", Vector3.zero);
        }

        // The handler rechecks model.CanPass at click time, so a tap does nothing once passing is
        // no longer allowed. The button starts disabled and is enabled only by the animation
        // completion callback.
        view.SetupPassButton(() =>
        {
            if (!model.CanPass)
            {
                return;
            }
            view.RevealCorrectAnswer();
            view.DisableTimer();
            passAction();
        });
        view.DisablePassButton();

        // Power-ups are always initialized first. They are locked when the stage disallows them
        // and hidden in the two special modes; a null stage leaves them unlocked.
        view.InitializePowerUps(model.PowerUps, powerUpAction);
        if (stage != null && !stage.EnablePowerUps)
        {
            view.LockPowerUps();
        }
        if (model.InFinalJeopardy || model.InDailyDoubleMode)
        {
            view.HidePowerUps();
        }

        PlayAnimationsAndStartTimer(animationDelay);
        questionAnswered = false;
    }

    public void Disable()
    {
        view.gameObject.SetActive(false);
    }

    public void OnBomb(int questionIndex)
    {
        Refresh();
        view.AnimateActivePowerup(answers[questionIndex]);
    }

    public void OnDoubleChance()
    {
        view.OnDoubleChance();
    }

    public void OnExtraTime()
    {
        view.OnExtraTime();
    }

    public void OnCollectibleMultiply(int multiplier)
    {
        view.OnCollectibleMultiply(multiplier);
    }

    public void OnNoPenalty()
    {
        view.OnNoPenalty();
    }

    public void Refresh()
    {
        view.Refresh(model, AnswerQuestion());
    }

    public void OnQuestionPriceDoubler(int oldAmount, int newAmount)
    {
        view.OnQuestionPriceDoubler(oldAmount, newAmount);
    }

    private void PlayAnimationsAndStartTimer(float delay)
    {
        // Runs once the intro animations finish; the pass button is enabled only if a question is
        // still selected and passing is allowed at that moment.
        UnityAction onComplete = () =>
        {
            if (model.SelectedQuestion == null || !model.CanPass)
            {
                return;
            }
            view.EnablePassButton();
        };
        // PlayAnimations returns a delay that StartTimer adds to the configured timer length, so
        // the model's countdown also covers the animation. For example, a 20 s setting and a 1.5 s
        // buffer give the model 21.5 s.
        var buffer = view.PlayAnimations(onComplete, ViewHasPowerUps, delay);
        StartTimer(buffer);
    }

    private void StartTimer(float buffer = 0f)
    {
        model.SelectedQuestion.InitializeTimer(SettingsStore.GetFloat("question_timer_length_seconds", null) + buffer);
        view.StartTimer(buffer);
    }

    /// <summary>
    /// Shows the tutorial only when the helper allows it and no answer has been given. Only the
    /// first power-up stays interactable, and the question timer stays frozen until the modal
    /// hides, when the timer is unfrozen and all power-ups are restored.
    /// </summary>
    private void ShowFirstPowerUpFTUEIfApplicable()
    {
        if (!PowerUpFTUEHelper.ShouldShowInGamePowerUpFTUE(model) || questionAnswered)
        {
            return;
        }

        var firstPowerUp = view.FirstPowerUp;
        view.MakePowerUpsNotInteractableExceptForOne(firstPowerUp);

        PauseQuestionTimeIndefinitely();
        ShowValrovanModalForPowerUpFTUE(firstPowerUp, () =>
        {
            UnPauseQuestionTime();
            view.MakeAllPowerUpsInteractable();
        });
    }

    private void ShowValrovanModalForPowerUpFTUE(PowerUp powerUp, UnityAction onHide)
    {
        // The modal shows the power-up strip and points an arrow at the given power-up. Its close
        // button is that power-up's own button, with the builder's CallCloseButtonOriginalActions
        // option set.
        ValrovanModalData data = new ValrovanModalDataBuilder()
            .Message(new Translateable("ftue.powerups_first_use.message"))
            .TapMessage(new ValrovanModalData.TapMessageData(
                new Translateable("ftue.powerups_first_use.tap_message.lead_in"),
                new Translateable("ftue.powerups_first_use.tap_message.lead_out"),
                powerUp.Type.Icon(true)))
            .ObjectsToShow(new List<ModalShowableObject>
            {
                new ModalShowableObject(view.PowerUps)
            })
            .CloseButtons(new List<JButton>
            {
                powerUp.Button
            })
            .CallCloseButtonOriginalActions()
            .ArrowData(new FTUEArrowData(powerUp.RectTransform, FTUEArrowData.FTUEFirstPowerUp))
            .Build();

        ShowValrovanModal(data, onHide);
    }

    /// <summary>
    /// Freezes the model's timer and updates the view together; UnPauseQuestionTime is the matching
    /// undo and must follow it.
    /// </summary>
    private void PauseQuestionTimeIndefinitely()
    {
        model.SelectedQuestion.FreezeQuestionTimeIndefinitely();
        view.OnPauseTimer();
    }

    private void UnPauseQuestionTime()
    {
        model.SelectedQuestion.UnFreezeQuestionTime();
        view.OnUnPauseTimer();
    }

    private void OnGUI()
    {
    }

    private Func<Answer, AnswerQuestionResult> AnswerQuestion()
    {
        // Every answer first marks the question answered and hides any open tutorial modal, so the
        // tutorial cannot reappear.
        return answer =>
        {
            questionAnswered = true;
            HideValrovanModal();
            // The pool is read before the answer callback runs, which may change it. If no double
            // chance was held at that point, a wrong answer is final.
            var answerRecentlyDisabled = !model.PowerUpPool.HasPowerUp(PowerUpType.DoubleChance);
            var result = answerQuestionAction(answer);
            // A correct answer, or a wrong one with no double chance held, ends the question: the
            // timer stops and the result shows. A wrong answer while a double chance was held
            // leaves the timer running and only plays the double-chance cue.
            if (answerRecentlyDisabled || answer.Correct)
            {
                view.DisableTimer();
                view.ShowAnswerResult(answer);

                if (answer.Correct)
                {
                    MasterAudio.FireCustomEvent("answerCorrect", Vector3.zero);
                    var isDailyDouble = model.InDailyDoubleMode;
                    if (isDailyDouble)
                    {
                        MasterAudio.FireCustomEvent("dailyDoubleCorrect", Vector3.zero);
                    }
                }
                else if (result.PowerUpUsed == PowerUpType.NoPenalty)
                {
                    MasterAudio.FireCustomEvent("powerupNoPenalty", Vector3.zero);
                }
                else
                {
                    MasterAudio.FireCustomEvent("answerIncorrect", Vector3.zero);
                }
            }
            else
            {
                MasterAudio.FireCustomEvent("powerupDoubleChance", Vector3.zero);
            }
            return result;
        };
    }
}
