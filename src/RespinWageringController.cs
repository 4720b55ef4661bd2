/*
 * Adds a paid category reshuffle and a rewarded-ad free reshuffle to the wagering screen.
 * Initialize passes the shared arguments to the base controller, builds a CategoryShuffleLogic
 * over the model's user and wires the view's shuffle and ad buttons. Enable then decides whether
 * to offer the ad button. A shuffle either spends the current cost and animates the new category
 * in, or opens the owner's purchase modal when the shuffle logic refuses.
 */
using Game;
using UnityEngine;
using UnityEngine.Events;
using Utilities;
using View;
using ILogger = Game.ILogger;

public class RespinWageringController : WageringController
{
    [SerializeField] private RespinWageringView respinView;

    private UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModalAction;

    private Logic model;

    private IMode mode;
    private ILogger logger;

    private CategoryShuffleLogic shuffleLogic;
    private IGameTheme theme;

    public void Initialize(IGameTheme theme, Logic model, IMode mode, ILogger logger, UnityAction<int> wagerAction, TopBar topBar,
        UnityAction<ImpulsePurchaseModalData> showImpulsePurchaseModal)
    {
        base.Initialize(theme, model, mode, wagerAction, topBar);

        this.theme = theme;
        this.mode = mode;
        this.model = model;
        // The shuffle logic holds the current cost and whether the next shuffle is free; its Cost
        // is read before and after each shuffle.
        shuffleLogic = new CategoryShuffleLogic(this.model.User, this.model, new FinalJeopardyShuffleParameters());
        this.logger = logger;

        showImpulsePurchaseModalAction = showImpulsePurchaseModal;
        respinView.SetCategoryShuffleAction(ShuffleCategory);
        respinView.InitializeAdButton(WatchRewardedAd);
    }

    public override void Enable(string title, float animationDelay)
    {
        base.Enable(title, animationDelay);
        UpdateShuffleInfo();
        // The ad button can be offered only in the round type compared here, with the feature flag
        // and the mode's ad and shuffle switches on, and only while the next shuffle can still be
        // made free.
        if (model.CurrentRoundType == Logic.RoundType.FinalJeopardy && Feature.Enabled("incentivized_respin") &&
            mode.IncentivizedAds && mode.ShuffleActive && shuffleLogic.CanMakeNextFree)
        {
            // A random roll against a per-round-type chance setting (default 1.0), together with
            // ad readiness, decides between offering and hiding. For example, a chance of 0.25
            // offers the button on about one entry in four.
            if (Gilbert.Rand.NextDouble() < SettingsStore.GetFloat("incentivized_ad." + model.CurrentRoundType.ToString().Underscore() + "_chance", 1.0f) && AdManager.RewardedAdReady)
            {
                respinView.UpdateRewardedAdButton();
            }
            else
            {
                respinView.HideRewardedAdButton();
            }
        }
        else
        {
            respinView.HideRewardedAdButton();
        }

        if (respinView.AdIsVisible())
        {
            logger.ShuffleCategoriesAdVisible(model.CurrentRoundType);
        }
    }

    public void ShuffleCategory()
    {
        // The cost is captured before ShuffleAndIncreaseCost raises it, so the log and the refund
        // record use the price actually paid.
        var oldCost = shuffleLogic.Cost;
        var madeShuffle = shuffleLogic.ShuffleAndIncreaseCost();
        logger.ShuffleFinalJeopardy(model, oldCost, madeShuffle);
        // A refused shuffle opens the purchase modal and leaves the view and the cost unchanged.
        if (!madeShuffle)
        {
            ShowImpulsePurchaseModal();
            return;
        }

        RefundManager.RecordHardCurrencySpent(oldCost);

        // Category name, collectible and shuffle info refresh only in the animation's completion
        // callback, while the cost label is updated at once.
        respinView.ShuffleCategories(() =>
        {
            UpdateShuffleInfo();
            respinView.UpdateCategory(model.SelectedCategory.Name, true);
            respinView.UpdateCollectible(theme.CollectibleForQuestion());
            respinView.ResetAfterShuffle();
        });
        respinView.SetShuffleInfo(shuffleLogic.Cost);
        respinView.HideRewardedAdButton();
    }

    private void ShowImpulsePurchaseModal()
    {
        showImpulsePurchaseModalAction(new ImpulsePurchaseModalDataBuilder()
            .Type(ImpulsePurchaseModal.PurchaseType.HardCurrency)
            .Context(ImpulsePurchaseModal.PurchaseContext.FinalJeopardyShuffler)
            .Build()
        );
    }

    private void UpdateShuffleInfo()
    {
        respinView.SetShuffleInfo(shuffleLogic.Cost);
    }

    private void WatchRewardedAd()
    {
        logger.ShuffleCategoriesAdButtonClick(model.CurrentRoundType);
        // The first callback grants the free shuffle, refreshes the cost label and hides the ad
        // button. UpdateRewardedAdButton is passed as the other callback.
        AdManager.ShowRewardedAd(() =>
            {
                shuffleLogic.MakeNextFree();
                respinView.ShowFreeShuffle();
                UpdateShuffleInfo();
                respinView.HideRewardedAdButton();
                logger.ShuffleCategoriesAdComplete(model.CurrentRoundType);
            },
            respinView.UpdateRewardedAdButton
            );
    }
}
