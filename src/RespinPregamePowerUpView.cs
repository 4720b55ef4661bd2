/*
 * Extends the pregame power-up screen with respin elements: a rewarded ad button, a free-spin
 * overlay, instructions and the top bar. Initialize runs the base setup, hides the purchase
 * buttons on both currency bars and prepares the ad button. AddPowerUp hides the base version to
 * create RespinPregamePowerUp tiles. SetupForRespin and ShowFreeShuffle switch the screen between
 * the paid-respin and free-respin states.
 */
using UnityEngine;
using Model;
using View;

public class RespinPregamePowerUpView : PregamePowerUpView {

    #region Inspector //////////////////////////

    [SerializeField]
    private RewardedAdButton adButton;

    [SerializeField]
    private GameObject freeSpinOverlay;
    [SerializeField]
    private GameObject instructions;

    #endregion

    #region Fields /////////////////////////////

    private TopBar topBar;

    #endregion

    #region Methods ////////////////////////////

    /// <summary>
    /// The base setup runs first, so the buttons are hidden and the sprite list exists before any
    /// tile is added.
    /// </summary>
    public void Initialize(IGameTheme theme, UnityEngine.Events.UnityAction playButtonAction, UnityEngine.Events.UnityAction destroyAction,
        UnityEngine.Events.UnityAction showPowerUpInfoModalCarouselAction, UnityEngine.Events.UnityAction adAction, Transitioner t,
        TopBar topBar) {

        base.Initialize(theme, playButtonAction, destroyAction, showPowerUpInfoModalCarouselAction, t);

        this.topBar = topBar;

        this.topBar.HardCurrencyBar.HidePurchaseButton();
        this.topBar.SoftCurrencyBar.HidePurchaseButton();
        this.topBar.UpdateContents();

        adButton.Initialize(adAction);

        UpdateRewardedAdButton();
    }

    public void UpdateRewardedAdButton() {
        adButton.UpdateDisplayStatus();
        adButton.SetInteractable(true);
    }

    public void HideRewardedAdButton() {
        adButton.gameObject.SetActive(false);
    }

    public bool AdIsVisible() {
        return adButton.IsVisible();
    }

    /// <summary>
    /// Because of new, a call through a PregamePowerUpView reference runs the base version instead.
    /// The controller's field is typed as this class, so it gets this one. The prefab must carry a
    /// RespinPregamePowerUp component for the Initialize call below to work.
    /// </summary>
    public new RespinPregamePowerUp AddPowerUp(PowerUpType type) {
        var powerupItem = Instantiate(PowerUpPrefab);
        powerupItem.transform.SetParent(PregamePowerupParent, false);
        var pregamePowerUp = powerupItem.GetComponent<RespinPregamePowerUp>();
        pregamePowerUp.Initialize(type, AllPowerUpSpritesList, IntroAnimationBaseLength, IntroAnimationDelayBetweenPowerUps, NumberOfPowerUpsToFlipThroughInIntroAnimation);
        PregamePowerups.Add(pregamePowerUp);

        return pregamePowerUp;
    }

    /// <summary>
    /// The cost is negated for the change text, so a cost of 20 shows -20. The top bar tweens and
    /// then queues its own hide, and the play button stays hidden until ReadyPlayAndInfoButtons
    /// runs again.
    /// </summary>
    public void SetupForRespin(int cost, bool showAdButton) {
        var currencyAnimProperties = new CurrencyTextAnimPropertiesBuilder()
            .ShowChangeText(true)
            .AmountChangedBy(cost * -1)
            .Build();

        freeSpinOverlay.SetActive(false);

        PlayButton.gameObject.SetActive(false);

        topBar.TweenHardCurrency(currencyAnimProperties, afterExpand: () => topBar.QueueHide());

        instructions.SetActive(true);

        adButton.gameObject.SetActive(showAdButton);
    }

    /// <summary>
    /// Free state: the overlay is shown, and the play button, instructions and ad button are all
    /// hidden.
    /// </summary>
    public void ShowFreeShuffle() {
        freeSpinOverlay.SetActive(true);

        PlayButton.gameObject.SetActive(false);
        instructions.SetActive(false);

        adButton.gameObject.SetActive(false);
    }

    #endregion
}
