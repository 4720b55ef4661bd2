/*
 * Builds the pregame power-up screen and runs its exit. Initialize applies the theme, hides the
 * play and info buttons, may shorten the intro timings and builds the shared sprite list.
 * AddPowerUp then creates one PregamePowerUp per type under a common parent and passes each one
 * that list and the timings. ReadyPlayAndInfoButtons reveals both buttons after their own delays
 * and wires the play button to FadeOut. FadeOut runs Hide, which covers the screen with a
 * transition, fires the play action, uncovers it and destroys the view. The same file also holds
 * RespinPregamePowerUp, a tile whose respin button shows either a cash cost or a free label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;
using Model;
using View;

public class PregamePowerUpView : MonoBehaviour {

    #region Static //////////////////////////////

    /// <summary>
    /// Shared by every instance. When it is non-zero, Initialize copies it over three of the intro
    /// timings.
    /// </summary>
    public static float AnimationFastModeSpeed { get; set; }

    #endregion
    #region Inspector /////////////////////////////////

    [SerializeField] private Transform pregamePowerUpParent;

    [SerializeField] private GameObject pregamePowerUpPrefab;

    [SerializeField] private JButton playButton;
    [SerializeField] private JButton showPowerUpInfoModalCarouselButton;

    [SerializeField] private CanvasGroup canvasGroup;

    [SerializeField] private Image themedBg;
    [SerializeField] private View.PowerUpViewPlayButtonAnimator powerUpViewPlayButtonAnimator;

    // Animation properties
    [SerializeField]
    private float introAnimationBaseLength;
    [SerializeField]
    private float introAnimationDelayBetweenPowerUps;
    [SerializeField]
    private float introAnimationDelayBetweenPowerUpsAndPlayButton;
    [SerializeField]
    private float introAnimationDelayBetweenPowerUpsAndInfoButton;
    [SerializeField]
    private int numberOfPowerUpsToFlipThroughInIntroAnimation;

    #endregion

    #region Events //////////////////////////////////

    public UnityAction PlayButtonAction { get; protected set; }
    public UnityAction ShowPowerUpInfoModalCarouselButton { get; protected set; }

    #endregion

    #region Fields /////////////////////////////////
    /// <summary>
    /// Kept so that Hide can call it at the very end, just before the view's own object is
    /// destroyed.
    /// </summary>
    private UnityAction destroyAction;
    #endregion

    #region Properties /////////////////////////////

    /// <summary>
    /// Hide calls Begin(1) and then Begin(0) on it, each time waiting the number of seconds it
    /// returns.
    /// </summary>
    public Transitioner Transitioner { get; protected set; }
    public Transform PregamePowerupParent { get { return pregamePowerUpParent; } }
    
    // Animation properties
    public float IntroAnimationBaseLength { get { return introAnimationBaseLength; } }
    public float IntroAnimationDelayBetweenPowerUps { get { return introAnimationDelayBetweenPowerUps; } }
    public int NumberOfPowerUpsToFlipThroughInIntroAnimation { get { return numberOfPowerUpsToFlipThroughInIntroAnimation; } }

    /// <summary>
    /// Holds one icon for each PowerUpType except None. It is filled once in Initialize and the
    /// same list is handed to every tile that AddPowerUp creates.
    /// </summary>
    protected List<Sprite> AllPowerUpSpritesList { get; set; }
    protected List<PregamePowerUp> PregamePowerups { get; set; }

    protected GameObject PowerUpPrefab { get { return pregamePowerUpPrefab; } }
    protected JButton PlayButton { get { return playButton; } }
    #endregion
    #region Methods //////////////////////////////

    public virtual void Initialize(IGameTheme theme, UnityAction playButtonAction, UnityAction destroyAction,
        UnityAction showPowerUpInfoModalCarouselAction, Transitioner t) {
        Transitioner = t;
        PlayButtonAction = playButtonAction;
        this.destroyAction = destroyAction;

        themedBg.gameObject.SetActive(theme.ShowBackground());
        theme.SetBackground(themedBg);
        theme.SetBackgroundAdditions(themedBg.transform);

        // Both buttons stay hidden until ReadyPlayAndInfoButtons schedules them back on.
        showPowerUpInfoModalCarouselButton.gameObject.SetActive(false);
        showPowerUpInfoModalCarouselButton.SetAction(showPowerUpInfoModalCarouselAction);
        playButton.gameObject.SetActive(false);

        // Zero means fast mode is off. With 0.1, the base length and the delays between power-ups
        // and before the play button all become 0.1 s. The delay before the info button is left
        // unchanged.
        if (AnimationFastModeSpeed != 0) {
            introAnimationBaseLength = AnimationFastModeSpeed;
            introAnimationDelayBetweenPowerUps = AnimationFastModeSpeed;
            introAnimationDelayBetweenPowerUpsAndPlayButton = AnimationFastModeSpeed;
        }

        // This list must exist before AddPowerUp runs, because AddPowerUp appends to it.
        PregamePowerups = new List<PregamePowerUp>();

        InitializeAllPowerUpSpritesList();
    }

    /// <summary>
    /// Wiring FadeOut here means a play click starts the exit sequence. The info button and the
    /// play button appear on separate timers, and the play button also starts its own animator.
    /// </summary>
    public void ReadyPlayAndInfoButtons() {
        playButton.SetAction(FadeOut);
        this.Schedule(introAnimationDelayBetweenPowerUpsAndInfoButton,
            () => showPowerUpInfoModalCarouselButton.gameObject.SetActive(true));
        this.Schedule(introAnimationDelayBetweenPowerUpsAndPlayButton, () => {
            playButton.gameObject.SetActive(true);
            powerUpViewPlayButtonAnimator.BeginAnimation();
        });
    }

    public virtual PregamePowerUp AddPowerUp(PowerUpType type) {
        var powerupItem = Instantiate(pregamePowerUpPrefab);
        // Passing false keeps the prefab's local layout values relative to the new parent instead
        // of preserving its world position.
        powerupItem.transform.SetParent(pregamePowerUpParent, false);
        var pregamePowerUp = powerupItem.GetComponent<PregamePowerUp>();
        pregamePowerUp.Initialize(type, AllPowerUpSpritesList, introAnimationBaseLength, introAnimationDelayBetweenPowerUps, numberOfPowerUpsToFlipThroughInIntroAnimation);
        PregamePowerups.Add(pregamePowerUp);

        return pregamePowerUp;
    }

    /// <summary>
    /// The screen goes invisible and stops blocking raycasts while the transition covers it, so
    /// PlayButtonAction runs out of sight. Only after the reverse transition does destroyAction run
    /// and the object get destroyed.
    /// </summary>
    private IEnumerator Hide() {
        var waitTime = Transitioner.Begin(1);
        yield return new WaitForSeconds(waitTime);

        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        PlayButtonAction();

        waitTime = Transitioner.Begin(0);
        yield return new WaitForSeconds(waitTime);

        destroyAction();
        Destroy(gameObject);
    }

    private void FadeOut() {
        StartCoroutine(Hide());
    }

    private void InitializeAllPowerUpSpritesList() {
        AllPowerUpSpritesList = new List<Sprite>();

        foreach (var type in Gilbert.GetValues<PowerUpType>()) {
            // None has no icon, so it is left out of the list.
            if (type == PowerUpType.None) {
                continue;
            }

            AllPowerUpSpritesList.Add(type.Icon(true));
        }
    }
    #endregion
}

namespace View {
    public class RespinPregamePowerUp : PregamePowerUp {

        #region Inspector //////////////////////////

        [SerializeField]
        private JButton respinButton;
        [SerializeField]
        private Text respinCostText;

        [SerializeField]
        private PregamePowerUpRespinButtonAnimator buttonAnimator;

        [SerializeField]
        private GameObject freeContainer;
        [SerializeField]
        private GameObject costContainer;

        #endregion

        #region Fields /////////////////////////////

        /// <summary>
        /// Limits the button pop-in to the first ShowRealPowerUp call, although the base reveal
        /// runs every time.
        /// </summary>
        private bool shown;

        private int spinCost;

        #endregion

        #region Methods ////////////////////////////

        public override void Initialize(PowerUpType type, List<Sprite> allPowerUpSpritesList, float introAnimationBaseLength, float introAnimationDelayBetweenPowerups, int numberOfPowerUpsToFlipThroughInIntroAnimation) {
            base.Initialize(type, allPowerUpSpritesList,introAnimationBaseLength, introAnimationDelayBetweenPowerups, numberOfPowerUpsToFlipThroughInIntroAnimation);

            shown = false;

            // The starting cost comes from the settings key; Refresh(-1) below keeps that value
            // and only updates the containers.
            spinCost = SettingsStore.GetInt("powerup_respin_cost");

            respinCostText.text = TextFormatter.Cash(spinCost);

            Refresh(-1);
        }

        public void SetRespinAction(UnityAction<RespinPregamePowerUp> action) {
            respinButton.SetAction(action, this);
        }

        /// <summary>
        /// One flag does two jobs: it sets whether the button stays clickable and tells the
        /// animator whether to reset afterwards. The controller passes true when the player cannot
        /// afford the respin.
        /// </summary>
        public void OnRespinButtonClick(bool resetAfterAnimation) {
            respinButton.Interactable = resetAfterAnimation;

            buttonAnimator.Select(resetAfterAnimation);
        }

        /// <summary>
        /// -1 means keep the current cost. If the cost was 50, Refresh(-1) still shows 50, while
        /// Refresh(0) shows the free container and hides the cost one. With animate set, the button
        /// animator is reset.
        /// </summary>
        public void Refresh(int newCost = -1 , bool animate = false) {
            spinCost = newCost == -1 ? spinCost : newCost;

            respinCostText.text = TextFormatter.Cash(spinCost);

            freeContainer.SetActive(spinCost == 0);
            costContainer.SetActive(spinCost != 0);

            if (animate) {
                buttonAnimator.Reset();
            }
        }

        #endregion

        protected override void ShowRealPowerUp() {
            base.ShowRealPowerUp();

            if (shown) {
                return;
            }

            shown = true;

            // Waits twice the text fade-in before the button pops in. The button becomes clickable
            // only when the pop-in callback fires.
            this.Schedule(TextFadeInDuration * 2, () => {
                buttonAnimator.PopIn(() => {
                    respinButton.Interactable = true;
                });
            });
        }
    }
}
