/*
 * Drives the clue board's new-round intro and its category shuffle sequence, using sibling
 * animators, the players view and the top bar. Initialize must run before Shuffle or Play, because
 * both use the players view or top bar that it stores. Play chains the round header, question
 * counter and category reveals through nested completion callbacks. Shuffle stores two callbacks,
 * blocks UI input, dims the board and lifts chosen objects above the dimming overlay.
 * ShuffleAnimationRefreshCategories and ShuffleAnimationEnded then rely on that stored state, so
 * Shuffle must be called first, and ShuffleAnimationEnded restores the board and input.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace View
{
    /* Orchestrates category view animations. */
    public class CategoryViewAnimator : MonoBehaviour
    {
        /// <summary>
        /// Serves as the delay before the category reveal, and Shuffle also passes it to the
        /// overlay's alpha tween.
        /// </summary>
        private const float BLACKOUT_FADE_DURATION = 0.8f;
        private const float SHUFFLE_FADE_DURATION = 0.4f;

        [SerializeField]
        private List<GameObject> shuffleFadeShowthrough;

        [SerializeField]
        private Canvas shuffleFadeCanvas;

        [SerializeField]
        private Image shuffleFadeImage;

        [SerializeField]
        private Image gridBorderImage;

        [SerializeField]
        private List<Image> shuffleFadeOccluders;

        [SerializeField]
        private QuestionCounterAnimator questionCounter;

        [SerializeField]
        private RoundHeaderAnimator roundHeader;

        [SerializeField]
        private CategoriesAnimator categories;

        [SerializeField]
        private Animator shufflerAnimator;

        [SerializeField]
        private Color blackoutColour;

        private Players playersView;
        private TopBar topBar;
        private GameObject shuffleButton;
        private UnityAction shuffleCompleteAction;
        private UnityAction shuffleHideAction;

        private int cost;

        /// <summary>
        /// Holds only the canvases that SetUpShuffleFadeShowThroughCanvases added, so cleanup
        /// destroys those and leaves any canvases the objects already had.
        /// </summary>
        private List<Canvas> canvasesToDestroy;

        public QuestionCounterAnimator QuestionCounterAnimator => questionCounter;

        public void Initialize(Players playersView, TopBar topBar, GameObject shufflebutton)
        {
            this.playersView = playersView;
            this.topBar = topBar;
            shuffleButton = shufflebutton;
            shuffleButton.transform.localScale = Vector3.one;
        }

        public void Shuffle(int cost, UnityAction afterHideAction, UnityAction afterCompleteAction)
        {
            shuffleCompleteAction = afterCompleteAction;
            shuffleHideAction = afterHideAction;

            MasterAudio.FireCustomEvent("categoryShuffle", Vector3.zero);

            // Input stays disabled until the overlay fade-out in ShuffleAnimationEnded completes.
            UIInput.Disable();

            SetUpShuffleFadeShowThroughCanvases();

            // Uses the same (image, value, duration) order as the fade back to 0 in
            // ShuffleAnimationEnded, so here the overlay's alpha tweens to 0.8 over 0.4 seconds.
            LeanTweenHelper.ImageAlpha(shuffleFadeImage, BLACKOUT_FADE_DURATION, SHUFFLE_FADE_DURATION);

            foreach (var image in shuffleFadeOccluders)
            {
                // Occluders tint to dark grey over the same 0.4 seconds, and ShuffleAnimationEnded
                // tweens them back to white.
                LeanTweenHelper.ImageColor(image, new Color32(70, 70, 70, 255), SHUFFLE_FADE_DURATION);
            }

            shufflerAnimator.SetTrigger("ShuffleTrigger");

            questionCounter.FadeOut();

            CurrencyTextAnimProperties animProperties = new CurrencyTextAnimPropertiesBuilder()
                .ShowChangeText(true)
                .AmountChangedBy(cost)
                .Build();

            // The top bar shows a change of cost, and its last callback queues the bar to hide
            // once the currency tween ends.
            topBar.TweenHardCurrency(animProperties, null, null, () => { topBar.QueueHide(); });
        }

        public void Play(bool newRound, UnityAction afterNewRoundAnimation)
        {
            // Categories start active outside a new round and inactive in one, where PlayIntro and
            // AnimateCategories reveal them. With newRound false this line is all the method does,
            // and afterNewRoundAnimation never runs.
            categories.SetAllActive(!newRound);

            if (newRound)
            {
                categories.PlayIntro();

                playersView.SetPlayerPositions();

                playersView.Hide();

                // Despite the parameter name, false clears the border here, and AnimateCategories
                // turns it white again.
                ToggleBorderGrid(false);

                questionCounter.ActivateAnimatorForNewRound();

                MasterAudio.FireCustomEvent("roundStart", Vector3.zero);

                // Each step starts in the previous step's completion callback: header pop-in,
                // counter pop-in, counter move to the clue board, then the category reveal.
                roundHeader.PopInRoundHeader(() =>
                {
                    // Fade in and scale up question counter
                    MasterAudio.FireCustomEvent("questionCounterReveal", Vector3.zero);

                    questionCounter.PopIn(() =>
                    {
                        questionCounter.MoveToClueBoard(() =>
                        {
                            AnimateCategories(afterNewRoundAnimation);
                        });
                    });
                }
                );
            }
        }


        private void ShuffleAnimationRefreshCategories()
        {
            // Runs the hide callback that Shuffle stored, so Shuffle must have been called first.
            shuffleHideAction.SafeInvoke();

            MasterAudio.FireCustomEvent("clueBoardIntro", Vector3.zero);
        }

        private void ShuffleAnimationEnded()
        {
            foreach (var image in shuffleFadeOccluders)
            {
                LeanTweenHelper.ImageColor(image, Color.white, SHUFFLE_FADE_DURATION);
            }

            // The players view and the completion callback below run at once, without waiting for
            // this fade. Canvas cleanup, re-enabling input and the counter's return all wait for
            // the fade to finish.
            LeanTweenHelper.ImageAlpha(shuffleFadeImage, 0f, SHUFFLE_FADE_DURATION).onComplete = () =>
            {
                CleanUpShuffleFadeShowThroughCanvases();
                UIInput.Enable();
                questionCounter.FadeAndScaleIn();
            };

            playersView.Show(playersView.ShowRanksAndCrown);

            shuffleCompleteAction.SafeInvoke();
        }

        private void AnimateCategories(UnityAction onComplete, bool showCategories = true, bool fadeBlackout = true)
        {
            // With showCategories true the reveal waits 0.8 s for the blackout. With false it is
            // scheduled at 0 s, and the border is cleared instead of shown.
            float blackoutFadeDuration = showCategories ? BLACKOUT_FADE_DURATION : 0f;

            this.Schedule(blackoutFadeDuration, () =>
            {
                ToggleBorderGrid(showCategories);

                // The second wait lasts for the value that categories.Play returns, so players
                // appear and onComplete runs only after that.
                this.Schedule(categories.Play(showCategories), () =>
                {
                    // Reveal the players' scores
                    playersView.Show(playersView.ShowRanksAndCrown);

                    onComplete?.Invoke();
                });
            });
        }

        private void SetUpShuffleFadeShowThroughCanvases()
        {
            // Each call creates a new list, and any earlier list is dropped.
            canvasesToDestroy = new List<Canvas>();

            for (int i = 0; i < shuffleFadeShowthrough.Count; i++)
            {
                var canvasThing = shuffleFadeShowthrough[i].GetComponent<Canvas>();

                if (canvasThing == null)
                {
                    canvasThing = shuffleFadeShowthrough[i].AddComponent<Canvas>();
                    canvasesToDestroy.Add(canvasThing);
                }

                canvasThing.overrideSorting = true;
                // Each object gets its own sorting order above the overlay canvas, in list order.
                // With an overlay order of 10 and three objects they get 11, 12 and 13, so they
                // stay bright while the rest of the screen dims.
                canvasThing.sortingOrder = shuffleFadeCanvas.sortingOrder + i + 1;
            }
        }

        private void CleanUpShuffleFadeShowThroughCanvases()
        {
            foreach (var g in shuffleFadeShowthrough)
            {
                var canvasThing = g.GetComponent<Canvas>();
                // Every object, including those that already had a canvas, goes back to its
                // inherited sorting.
                canvasThing.overrideSorting = false;
            }

            if (canvasesToDestroy.IsDefinedAndHasElements())
            {
                for (int i = 0; i < canvasesToDestroy.Count; i++)
                {
                    // Added canvases are destroyed after a frame, and the list is then cleared so
                    // a later cleanup does not touch them again.
                    canvasesToDestroy[i].DestroyAfterFrame();
                }

                canvasesToDestroy.Clear();
            }
        }

        private void ToggleBorderGrid(bool newRound)
        {
            // True shows the border in white, and false makes it fully transparent.
            gridBorderImage.color = newRound ? Color.white : Color.clear;
        }
    }
}
