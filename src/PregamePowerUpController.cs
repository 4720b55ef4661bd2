/*
 * Runs the pregame power-up reveal. It creates one view entry per model power-up, starts their
 * icon cycling, then reveals entries in order. Each reveal comes either from a tap on a
 * click-anywhere modal or from a timer that reveals all remaining entries. Each reveal is logged
 * and marks the type seen, and it may insert a first-time info modal that pauses the timer. When
 * every entry is revealed, the play and info buttons are readied. Initialize must run before
 * ShowView.
 */
using System;
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;
using System.Collections.Generic;
using PowerUp = Model.PowerUp;

public class PregamePowerUpController : BaseController {
    /// <summary>
    /// Delays passed to Schedule before showing the first-time info modal and after it closes.
    /// </summary>
    private const float DELAY_BEFORE_POWERUP_INFO_MODAL = 1.4f;
    private const float DELAY_AFTER_POWERUP_INFO_MODAL = 0.2f;
    [SerializeField] private float timeToWaitBeforeRevealingAllPowerUps;
    [SerializeField] private PregamePowerUpView view;

    private Game.ILogger logger;
    protected UnityAction PlayButtonAction { get; set; }
    /// <summary>
    /// Filled in the same order as model.PowerUps, so a list index also indexes Model.PowerUps when
    /// logging.
    /// </summary>
    readonly List<PregamePowerUp> pgPups = new List<PregamePowerUp>();
    protected int PowerUpsRevealed { get; set; }
    protected UnityAction<List<PowerUpType>> InfoModalAction { get; set; }
    protected UnityAction<PowerUpType, UnityAction> ShowUnseenPowerUpModalAction { get; set; }
    protected Logic Model { get; set; }
    protected Coroutine RevealPups { get; set; }
    protected float TimeToWaitBeforeRevealingAllPowerUps { get { return timeToWaitBeforeRevealingAllPowerUps; } }
    /// <summary>
    /// Counts reveals rather than checking entries, so with no power-ups this is true from the
    /// start.
    /// </summary>
    protected virtual bool AllPowerUpsRevealed { get { return PowerUpsRevealed >= pgPups.Count; } }

    public void Initialize(Game.ILogger logger, IGameTheme theme, Logic model, 
                            UnityAction playBtnAction, 
                            UnityAction<List<PowerUpType>> showInfoModalAction,
                            UnityAction<PowerUpType, UnityAction> showUnseenPowerUpModalAction) {
        this.logger = logger;
        Model = model;
        PlayButtonAction = playBtnAction;
        InfoModalAction = showInfoModalAction;
        ShowUnseenPowerUpModalAction = showUnseenPowerUpModalAction;
        // OnDestroyView lets the controller drop its view reference when the view goes away on its
        // own.
        view.Initialize(theme, PlayButtonAction, OnDestroyView, ShowPowerUpInfoModalCarousel, Transitioner);
        foreach(PowerUp pup in model.PowerUps) {
            pgPups.Add(view.AddPowerUp(pup.Type));
        }
    }
        
    /// <summary>
    /// The timer and tap modal are armed first; cycling starts 0.1 later through Talrerix.Wait.
    /// </summary>
    public virtual void ShowView() {
        view.gameObject.SetActive(true);
        PrepareForNextReveal();
        StartCoroutine(Talrerix.Wait(.1f, () => {
            StartAnimatingPowerUps();
        }));
    }

    public virtual void DestroyView() {
        if (view) {
            Destroy(view.gameObject);
            view = null;
        }
    }

    protected virtual void ShowPowerUpInfoModalCarousel() {
        InfoModalAction(pgPups.Map(pup => pup.Type));
    }

    protected virtual void OnDestroyView() {
        view = null;
    }

    protected virtual void StartAnimatingPowerUps() {
        for(int i = 0; i < pgPups.Count; i++) {
            pgPups[i].StartCyclePowerupsAnimation();
        }
    }

    /// <summary>
    /// An index of -1 reveals the next entry in order. The logger gets a 1-based position, so the
    /// first reveal, index 0, is logged as 1.
    /// </summary>
    protected virtual void RevealNextPowerUp(string method, UnityAction afterReveal, int index = -1) {
        if (AllPowerUpsRevealed) {
            return;
        }
        int powerUpIndex = (index == -1) ? PowerUpsRevealed : index;
        pgPups[powerUpIndex].Reveal();
        logger.GetPowerUp(Model, Model.PowerUps[powerUpIndex], method, powerUpIndex + 1);
        PowerUpsRevealed++;
        MarkPowerUpSeenAndShowFTUEIfApplicable(pgPups[powerUpIndex].Type, afterReveal);
    }

    /// <summary>
    /// Restarts the countdown. When it fires, it reveals every remaining entry and then readies the
    /// buttons.
    /// </summary>
    protected virtual void ResetRevealTimer() {
        StopRevealTimer();
        RevealPups = this.Schedule(TimeToWaitBeforeRevealingAllPowerUps, () => {
            RevealAllPowerUps(view.ReadyPlayAndInfoButtons);
        });
    }

    protected virtual void StopRevealTimer() {
        if (RevealPups != null) {
            StopCoroutine(RevealPups);
        }
    }

    /// <summary>
    /// Every step re-arms the full countdown and re-shows the tap modal, so each tap earns a fresh
    /// wait.
    /// </summary>
    protected virtual void PrepareForNextReveal() {
        ResetRevealTimer();
        ShowClickAnywhereModalForPowerUpReveal(() => { view.ReadyPlayAndInfoButtons(); });
    }

    /// <summary>
    /// Recurses through the afterReveal callback rather than a loop, so a first-time modal pauses
    /// the chain until it closes. Example with three entries and two revealed: one "auto" reveal,
    /// then the modal is hidden and the buttons are readied.
    /// </summary>
    protected void RevealAllPowerUps(UnityAction readyPlayAndInfobuttons) {
        if (AllPowerUpsRevealed) {
            HideClickAnywhereModal();
            readyPlayAndInfobuttons();
            return;
        }
        RevealNextPowerUp("auto", () => {
            RevealAllPowerUps(readyPlayAndInfobuttons);
        });
    }

    /// <summary>
    /// Shows the modal at frame end; it closes after the click, and the click reveals the next
    /// entry with method "tap".
    /// </summary>
    protected void ShowClickAnywhereModalForPowerUpReveal(UnityAction readyPlayAndInfoButtons) {
        this.OnFrameEnd(() => {
            ShowClickAnywhereModal(() => {
                RevealNextPowerUp("tap", () => { DoAfterPowerUpRevealedByTap(readyPlayAndInfoButtons); });
            }, ClickAnywhereModal.AfterClickAction.Close);
        }, 1);
    }

    /// <summary>
    /// The first-time check runs before MarkSeen, so it sees the type's earlier state. MarkSeen
    /// still runs immediately even when the modal is deferred. The timer is stopped so an auto
    /// reveal cannot start while the modal is pending.
    /// </summary>
    protected void MarkPowerUpSeenAndShowFTUEIfApplicable(PowerUpType pupType, UnityAction onComplete) {
        if (PowerUpFTUEHelper.ShouldShowPregamePowerUpFTUEForPowerUp(pupType)) {
            StopRevealTimer();
            this.Schedule(DELAY_BEFORE_POWERUP_INFO_MODAL, () => {
                ShowUnseenPowerUpModalAction(pupType, () => {
                    this.Schedule(DELAY_AFTER_POWERUP_INFO_MODAL, onComplete);
                });
            });
        } else {
            onComplete();
        }
        PowerUpStore.MarkSeen(pupType);
    }

    /// <summary>
    /// Once all entries are revealed, the pending auto-reveal coroutine is stopped before the
    /// buttons are readied; otherwise the next tap reveal is prepared.
    /// </summary>
    private void DoAfterPowerUpRevealedByTap(UnityAction readyPlayAndInfoButtons) {
        if (AllPowerUpsRevealed) {
            StopCoroutine(RevealPups);
            readyPlayAndInfoButtons();
        } else {
            PrepareForNextReveal();
        }
    }
}
