/*
 * Drives the respin variant of the pregame power-up screen. Initialize stores the callbacks, sets
 * up the view and creates one tile per power-up in respinLogic, wiring each tile's respin button
 * to ShufflePowerUp; it also shows or hides the rewarded ad button. ShowView starts the reveal
 * timer and the click-anywhere prompt, then starts the tiles cycling. Respinning charges hard
 * currency, rerolls one slot in respinLogic, steps the reveal count back so that slot can be
 * revealed again, and refreshes the other tiles' costs. pgPups and respinLogic.PowerUps are
 * indexed in parallel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DarkTonic.MasterAudio;
using Game;
using Model;
using Utilities;

public class RespinPregamePowerUpController : PregamePowerUpController {

    #region Inspector //////////////////////////

    [SerializeField]
    private RespinPregamePowerUpView respinView;

    #endregion

    #region Fields /////////////////////////////

    /// <summary>
    /// Filled in Initialize in the same order as respinLogic.PowerUps, so tile i always stands for
    /// power-up i.
    /// </summary>
    private readonly List<View.RespinPregamePowerUp> pgPups = new List<View.RespinPregamePowerUp>();

    private Game.ILogger logger;

    private PowerUpRespinLogic respinLogic;

    private UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModalAction;

    #endregion

    /// <summary>
    /// ShufflePowerUp decrements PowerUpsRevealed, which makes this false again until the rerolled
    /// tile is revealed.
    /// </summary>
    protected override bool AllPowerUpsRevealed { get { return PowerUpsRevealed >= pgPups.Count; } }
    #region Methods ////////////////////////////

    public void Initialize(Game.ILogger logger, View.IGameTheme theme, Logic model, IMode mode, PowerUpRespinLogic respinLogic, UnityAction playBtnAction,
        UnityAction<List<PowerUpType>> showInfoModalAction, UnityAction<PowerUpType, UnityAction> showUnseenPowerUpModalAction,
        UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModal, View.TopBar topBar) {
        Model = model;

        this.logger = logger;

        this.respinLogic = respinLogic;

        PlayButtonAction = playBtnAction;
        InfoModalAction = showInfoModalAction;
        ShowUnseenPowerUpModalAction = showUnseenPowerUpModalAction;

        showImpulsePurchaseModalAction = showImpulsePurchaseModal;

        respinView.Initialize(theme, PlayButtonAction, OnDestroyView, ShowPowerUpInfoModalCarousel, WatchRewardedAd,
            Transitioner, topBar);

        foreach (var pup in respinLogic.PowerUps) {
            var respinPregamePowerUp = respinView.AddPowerUp(pup.Type);

            respinPregamePowerUp.SetRespinAction(ShufflePowerUp);

            pgPups.Add(respinPregamePowerUp);
        }

        // All conditions must hold. The last one draws a random number against a remote chance
        // that defaults to 1. For example, with a chance of 0.25 the button shows only when the
        // draw is below 0.25.
        if (Feature.Enabled("incentivized_respin") && mode.IncentivizedAds 
            && this.respinLogic.CanMakeNextFree && AdManager.RewardedAdReady
            && Gilbert.Rand.NextDouble() < SettingsStore.GetFloat("incentivized_ad.powerup_respin_chance", 1f)) {
            respinView.UpdateRewardedAdButton();
        } else {
            respinView.HideRewardedAdButton();
        }

        // Logged only if the button is actually visible after the update or hide above.
        if (respinView.AdIsVisible()) {
            this.logger.RespinPowerupAdVisible();
        }
    }

    public override void ShowView() {
        respinView.gameObject.SetActive(true);

        PrepareForNextReveal();

        // The tiles start cycling 0.1 s after the view is shown.
        StartCoroutine(Gilbert.Wait(0.1f, StartAnimatingPowerUps));
    }

    /// <summary>
    /// Nulling the field makes repeat calls do nothing. OnDestroyView also clears it when the view
    /// destroys itself at the end of Hide.
    /// </summary>
    public override void DestroyView() {
        if (respinView) {
            Destroy(respinView.gameObject);
            respinView = null;
        }
    }

    #endregion

    protected override void OnDestroyView() {
        respinView = null;
    }
    #region Protected //////////////////////////

    protected override void ShowPowerUpInfoModalCarousel() {
        var powerups = pgPups.Map(pup => pup.Type);

        InfoModalAction(powerups);
    }

    protected override void StartAnimatingPowerUps() {
        for (var i = 0; i < pgPups.Count; i++) {
            pgPups[i].StartCyclePowerupsAnimation();
        }
    }

    /// <summary>
    /// An index of -1 reveals the next tile in order. Any other index reveals that tile, which is
    /// how a respin reveals its own slot. Either way, PowerUpsRevealed rises by one and the log
    /// gets the 1-based position.
    /// </summary>
    protected override void RevealNextPowerUp(string method ,UnityAction afterReveal, int index = -1) {
        if (AllPowerUpsRevealed) {
            return;
        }

        var revealIndex = index == -1 ? PowerUpsRevealed : index;

        pgPups[revealIndex].Reveal();

        logger.GetPowerUp(Model, respinLogic.PowerUps[revealIndex], method, revealIndex + 1);

        ++PowerUpsRevealed;

        MarkPowerUpSeenAndShowFTUEIfApplicable(pgPups[revealIndex].Type, afterReveal);
    }

    protected override void ResetRevealTimer() {
        StopRevealTimer();

        // The previous timer is stopped first, so only one auto-reveal is pending. When it
        // expires, all power-ups are revealed and the play and info buttons are readied.
        RevealPups = StartCoroutine(Gilbert.Wait(TimeToWaitBeforeRevealingAllPowerUps, () => RevealAllPowerUps(respinView.ReadyPlayAndInfoButtons)));
    }

    protected override void StopRevealTimer() {
        if (RevealPups != null) {
            StopCoroutine(RevealPups);
        }
    }

    protected override void PrepareForNextReveal() {
        ResetRevealTimer();

        ShowClickAnywhereModalForPowerUpReveal(() => respinView.ReadyPlayAndInfoButtons());
    }

    #endregion

    #region Private ////////////////////////////

    private void ShowImpulsePurchaseModal(PowerUp pup, int cost, int index) {
        showImpulsePurchaseModalAction(new ImpulsePurchaseModalDataBuilder()
            .Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
            .Context(ImpulsePurchaseModal.PurchaseContext.PowerupRespin)
            .Build()
        );

        logger.PowerupRespinWithoutEnoughHardCurrency(pup, cost, index + 1);
    }

    /// <summary>
    /// When the ad reward arrives, the next respin is made free and the free overlay is shown.
    /// Every tile then gets its new cost, so a tile with cost 0 switches to its free label, and the
    /// next ad is preloaded. The second callback only refreshes the ad button.
    /// </summary>
    private void WatchRewardedAd() {
        logger.RespinPowerupAdButtonClick();

        AdManager.ShowRewardedAd(() => {
            respinLogic.TryMakeNextFree();

            respinView.ShowFreeShuffle();

            for (var i = 0; i < pgPups.Count; i++) {
                pgPups[i].Refresh(respinLogic.PowerUpRespinCost(i));
            }

            JeopardyLogger.RewardedAdComplete("powerups");
            AdManager.LoadRewardedAd(null);
        }, respinView.UpdateRewardedAdButton);
    }

    /// <summary>
    /// Tiles and logic share one index, so the clicked tile's position in pgPups selects the
    /// power-up to reroll and its cost.
    /// </summary>
    private void ShufflePowerUp(View.RespinPregamePowerUp pup) {
        var shuffleIndex = pgPups.IndexOf(pup);

        var shuffleCost = respinLogic.PowerUpRespinCost(shuffleIndex);

        var canAfford = Valrovan.Instance.User.CanAffordHardCurrency(shuffleCost);

        // If the player cannot afford it, the button stays clickable after its animation and the
        // purchase modal opens instead.
        pup.OnRespinButtonClick(!canAfford);

        if (!canAfford) {
            ShowImpulsePurchaseModal(respinLogic.PowerUps[shuffleIndex], shuffleCost, shuffleIndex);

            return;
        }

        logger.RespinPowerup(respinLogic.PowerUps[shuffleIndex], shuffleCost, shuffleIndex + 1);

        respinLogic.Respin(shuffleIndex);

        RefundManager.RecordHardCurrencySpent(shuffleCost);

        AchievementHelper.AddProgress("respin_powerup");

        // The rerolled tile counts as unrevealed again; its reveal below increments the count
        // back.
        PowerUpsRevealed--;

        respinView.SetupForRespin(shuffleCost, respinLogic.CanMakeNextFree);

        pup.Populate(respinLogic.PowerUps[shuffleIndex].Type);

        pup.StartCyclePowerupsAnimation();

        // Other tiles' costs can change after a respin, so they are refreshed now without
        // animation. The rerolled tile waits until its own reveal.
        for (var i = 0; i < pgPups.Count; i++) {
            if (i != shuffleIndex) {
                pgPups[i].Refresh(respinLogic.PowerUpRespinCost(i));
            }
        }

        // After the player's click, the rerolled slot is revealed with method "respin", the
        // auto-reveal timer is stopped and the buttons are readied. The tile's cost is then
        // refreshed with its button animator reset.
        ShowClickAnywhereModal(() => {
            RevealNextPowerUp("respin", ()=> {
                StopCoroutine(RevealPups);
                respinView.ReadyPlayAndInfoButtons();
            }, shuffleIndex);
            pup.Refresh(respinLogic.PowerUpRespinCost(shuffleIndex), true);
        }, ClickAnywhereModal.AfterClickAction.Close);
    }

    #endregion
}
