/*
 * Drives the pregame power-up slot machine by handing its private handlers to
 * PregamePowerUpSlotsView as callbacks, which the view calls for every spin, reveal, match and ad
 * request. Rolls and costs come from PowerUpRespinLogic. Before each paid respin the controller
 * checks the user's hard currency and then either charges, logs and spins, or opens an impulse
 * purchase modal. Initialize must run before any other call, since every handler reads the view
 * and respinLogic it stores. The view reports its own destruction through OnDestroyView, so a
 * later DestroyView finds nothing left to destroy.
 */
using Game;
using Model;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class PregamePowerUpSlotsController : BaseController
{
    [SerializeField] private float timeToWaitBeforeRevealingAllPowerUps;
    [SerializeField] private PregamePowerUpSlotsView view;
    /// <summary>
    /// Seconds between a slot's reveal and the opening of the unseen power-up modal in
    /// MarkPowerUpSeenAndShowFTUEIfApplicable.
    /// </summary>
    [SerializeField] private float ftueModalShowDelay;

    private UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModalAction;
    private ILogger logger;
    private PowerUpRespinLogic respinLogic;
    private UnityAction<System.Collections.Generic.List<PowerUpType>> infoModalAction;
    private UnityAction playButtonAction;
    private UnityAction<PowerUpType, UnityAction> showUnseenPowerUpModalAction;
    private Logic model;

    public void Initialize(
        ILogger logger,
        View.IGameTheme theme,
        Logic model,
        IMode mode,
        Stage stage,
        PowerUpRespinLogic respinLogic,
        UnityAction playBtnAction,
        UnityAction<System.Collections.Generic.List<PowerUpType>> showInfoModalAction,
        UnityAction<PowerUpType, UnityAction> showUnseenPowerUpModalAction,
        UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModal,
        View.TopBar topBar
    )
    {
        this.model = model;
        this.logger = logger;
        this.respinLogic = respinLogic;
        this.playButtonAction = playBtnAction;
        this.infoModalAction = showInfoModalAction;
        this.showUnseenPowerUpModalAction = showUnseenPowerUpModalAction;
        this.showImpulsePurchaseModalAction = showImpulsePurchaseModal;
        // The handlers passed here run later from the view and read the fields assigned above, so
        // this call has to come after those assignments.
        view.Initialize(theme,
            stage,
            mode.Rewards,
            this.respinLogic.PowerUps,
            ShuffleSlot,
            playButtonAction,
            MarkPowerUpSeenAndShowFTUEIfApplicable,
            OnDestroyView,
            ShowPowerUpInfoModalCarousel,
            WatchRewardedAd,
            ShowClickAnywhereForPowerup,
            ShowClickAnywhereForBonus,
            OnPowerUpMatch,
            LogSlotReveal,
            HideClickAnywhereModal,
            Transitioner,
            topBar
        );
        
        // The ad button is kept only when every check passes: the incentivized_respin flag, the
        // mode, stage eligibility, a next respin that can still be made free, and a loaded ad. If
        // any check fails, the button is hidden.
        if (Feature.Enabled("incentivized_respin") && mode.IncentivizedAds && StageStore.EligibleForPowerupRespin(stage) && this.respinLogic.CanMakeNextFree && AdManager.RewardedAdReady)
        {
            view.UpdateRewardedAdButton();
        }
        else
        {
            view.HideRewardedAdButton();
        }

        // Checks the view's resulting state, so the visibility event is logged only when the
        // button actually shows.
        if (view.AdIsVisible())
        {
            this.logger.RespinPowerupAdVisible();
        }
    }

    public void ShowView()
    {
        view.gameObject.SetActive(true);
    }

    public void DestroyView()
    {
        // Unity's overloaded null check also treats an already destroyed view as missing. Clearing
        // the field afterwards turns repeat calls into no-ops.
        if (view)
        {
            Destroy(view.gameObject);
            view = null;
        }
    }

    /// <summary>
    /// Passed to the view as its destroy callback. The view's Hide coroutine calls it right before
    /// destroying itself, so the controller drops its reference first.
    /// </summary>
    private void OnDestroyView()
    {
        view = null;
    }

    private void ShowPowerUpInfoModalCarousel()
    {
        // Builds the list of current types in slot order, duplicates included, and hands it to the
        // info modal callback.
        infoModalAction.Invoke(respinLogic.PowerUps.Map(pup => pup.Type));
    }

    /// <summary>
    /// The first callback to ShowRewardedAd ends by logging a completed rewarded ad. Before that,
    /// it makes the next respin free if respinLogic allows it and re-reads every slot cost,
    /// refreshing the bonus cost only when the bonus feature is on. After logging, it loads the
    /// next ad. view.UpdateRewardedAdButton is passed as the second callback.
    /// </summary>
    private void WatchRewardedAd()
    {
        logger.RespinPowerupAdButtonClick();
        AdManager.ShowRewardedAd(() =>
        {
            respinLogic.TryMakeNextFree();
            view.ShowFreeShuffle();
            for (var i = 0; i < respinLogic.PowerUps.Count; i++)
            {
                view.RefreshSpinCost(i, respinLogic.PowerUpRespinCost(i));
            }

            if (Feature.Enabled("power_up_slots_bonus"))
            {
                view.RefreshBonusSpinCost(respinLogic.BonusPowerUpRespinCost());
            }

            JeopardyLogger.RewardedAdComplete("powerups");
            AdManager.LoadRewardedAd(null);
        }, view.UpdateRewardedAdButton, null);
    }

    /// <summary>
    /// Used as the view's ShuffleAction. When forBonus is true the call goes to the bonus slot and
    /// shuffleIndex is ignored.
    /// </summary>
    private void ShuffleSlot(int shuffleIndex, bool forBonus)
    {
        if (forBonus)
        {
            ShufflePowerUpBonus();
        }
        else
        {
            ShufflePowerUp(shuffleIndex);
        }
    }

    private void ShufflePowerUpBonus()
    {
        // The cost is read before RespinBonus, so the user is charged the price shown before the
        // roll.
        var cost = respinLogic.BonusPowerUpRespinCost();
        var hasCoins = Valrovan.Instance.User.CanAffordHardCurrency(cost);
        if (!hasCoins)
        {
            // Without enough currency nothing is rolled or spent. The bonus counts as the slot
            // after the standard ones, so with 3 power ups it is reported as slot 4.
            ShowImpulsePurchaseModalForBonus(respinLogic.MatchedPowerup, respinLogic.ChosenBonusPowerUp, cost,
                respinLogic.PowerUps.Count + 1);
            return;
        }

        respinLogic.RespinBonus();
        // Read after RespinBonus, so this is the newly rolled bonus the view will show.
        var bonus = respinLogic.ChosenBonusPowerUp;
        Utilities.RefundManager.RecordHardCurrencySpent(cost);
        logger.RespinPowerup(respinLogic.MatchedPowerup, cost, respinLogic.PowerUps.Count + 1,
            respinLogic.ChosenBonusPowerUp.BonusTypeReference);
        // Every cost is re-read from respinLogic after the roll, so the view shows post-respin
        // prices.
        for (int i = 0; i < respinLogic.PowerUps.Count; i++)
        {
            view.RefreshSpinCost(i, respinLogic.PowerUpRespinCost(i));
        }

        view.SetUpForPowerUpBonusRespin(cost, bonus);
        view.RefreshBonusSpinCost(respinLogic.BonusPowerUpRespinCost());
        view.SpinPowerUpBonusSlot("respin");
        // The modal lets a tap reveal the bonus before the view's scheduled reveal fires.
        ShowClickAnywhereForBonus("respin");
    }

    private void ShufflePowerUp(int shuffleIndex)
    {
        // Captured before Respin so the log names the power up being replaced, not the new one.
        var oldType = respinLogic.PowerUps[shuffleIndex];
        var cost = respinLogic.PowerUpRespinCost(shuffleIndex);
        var hasCoins = Valrovan.Instance.User.CanAffordHardCurrency(cost);
        if (!hasCoins)
        {
            // Slot numbers in logs are 1-based, so index 0 is reported as slot 1.
            ShowImpulsePurchaseModal(oldType, cost, shuffleIndex + 1);
            return;
        }

        respinLogic.Respin(shuffleIndex);
        var type = respinLogic.PowerUps[shuffleIndex].Type;
        logger.RespinPowerup(oldType, cost, shuffleIndex + 1, string.Empty);
        Utilities.RefundManager.RecordHardCurrencySpent(cost);
        Utilities.AchievementHelper.AddProgress("respin_powerup", 1);
        // CanMakeNextFree decides whether the ad button comes back for the next respin.
        view.SetupForRespin(type, shuffleIndex, cost, respinLogic.CanMakeNextFree);
        for (var i = 0; i < respinLogic.PowerUps.Count; i++)
        {
            view.RefreshSpinCost(i, respinLogic.PowerUpRespinCost(i));
        }

        view.RefreshBonusSpinCost(respinLogic.BonusPowerUpRespinCost());
        view.StartSlotSpin(shuffleIndex);
        // The tap reveals only this slot (revealAll false). The view cancels its own scheduled
        // reveal when that happens.
        ShowClickAnywhereForPowerup(shuffleIndex, false, "respin");
    }

    private void OnPowerUpMatch()
    {
        // The view calls this only after every standard slot shows the same type, so the first
        // power up stands for all of them and the matched count equals the slot count.
        respinLogic.SetMatchedForProperties(respinLogic.PowerUps.First(), respinLogic.PowerUps.Count);
        var bonus = respinLogic.ChooseBonusPowerUp();
        view.InitializeAndShowBonusSlot(bonus);
    }

    private void ShowClickAnywhereForPowerup(int shuffleIndex, bool revealAll, string method)
    {
        ShowClickAnywhereModal(() => view.RevealPowerUp(shuffleIndex, revealAll, method),
            ClickAnywhereModal.AfterClickAction.Close);
    }

    private void ShowClickAnywhereForBonus(string method)
    {
        ShowClickAnywhereModal(() => view.RevealPowerUpBonus(method), ClickAnywhereModal.AfterClickAction.Close);
    }

    private void ShowImpulsePurchaseModal(PowerUp pup, int cost, int slotCount)
    {
        // Both purchase helpers build the same modal data. They differ only in the logged bonus
        // reference, which is empty here.
        var impulsePurchaseModalData =
            new ImpulsePurchaseModalDataBuilder().Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
                .Context(ImpulsePurchaseModal.PurchaseContext.PowerupRespin).Build();
        showImpulsePurchaseModalAction(impulsePurchaseModalData);
        logger.PowerupRespinWithoutEnoughHardCurrency(pup, cost, slotCount, string.Empty);
    }

    private void ShowImpulsePurchaseModalForBonus(PowerUp matchedPup, PowerUpBonus bonus, int cost, int slotCount)
    {
        var impulsePurchaseModalData =
            new ImpulsePurchaseModalDataBuilder().Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
                .Context(ImpulsePurchaseModal.PurchaseContext.PowerupRespin).Build();
        showImpulsePurchaseModalAction(impulsePurchaseModalData);
        logger.PowerupRespinWithoutEnoughHardCurrency(matchedPup, cost, slotCount, bonus.BonusTypeReference);
    }

    private void LogSlotReveal(int index, string method)
    {
        // The view reports the bonus slot as an index equal to its standard slot count. With 3
        // power ups, index 3 logs the matched power up and bonus reference as slot 4, while
        // indices 0 to 2 log their own slot's power up.
        if (index == respinLogic.PowerUps.Count)
        {
            var bonusReference = respinLogic.ChosenBonusPowerUp.BonusTypeReference;
            logger.GetPowerUp(model, respinLogic.MatchedPowerup, method, index + 1, bonusReference);
        }
        else
        {
            logger.GetPowerUp(model, respinLogic.PowerUps[index], method, index + 1, string.Empty);
        }
    }

    private void MarkPowerUpSeenAndShowFTUEIfApplicable(int index, bool revealAll, string revealMethod)
    {
        var pupType = respinLogic.PowerUps[index].Type;
        // During a reveal-all pass this reveals the next slot, chaining 0, 1, 2 one after another.
        // The view ignores the index past the last slot, which ends the chain.
        var onComplete = new UnityAction(() =>
        {
            if (revealAll)
            {
                view.RevealPowerUp(index + 1, revealAll, revealMethod);
            }
        });
        // When the unseen-power-up modal is due, it opens after ftueModalShowDelay and receives
        // onComplete, so the chain waits on it. Otherwise the chain continues at once.
        if (Utilities.PowerUpFTUEHelper.ShouldShowPregamePowerUpFTUEForPowerUp(pupType))
        {
            this.Schedule(ftueModalShowDelay,
                () => showUnseenPowerUpModalAction(pupType, onComplete));
        }
        else
        {
            onComplete();
        }

        // Marked seen immediately, even while a delayed modal is still pending.
        PowerUpStore.MarkSeen(pupType);
    }
}
