/*
 * Runs one clickable money cell on the board. Initialize always resets colour and background, but
 * it only rebinds the click handler and the amount when reactivate is true. A click is ignored
 * once the cell is selected or when the game logic rejects it; otherwise the amount and reveal
 * image are hidden and the cell is marked Selected. An optional reveal image fades in and then
 * pulses until it is stopped.
 */
using static Game.Logic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace View {
  public class CategoryQuestion : MonoBehaviour {
    private const float REVEAL_ANIMATION_TIME = 2f;
    private const float REVEAL_IMAGE_PULSE_ALPHA = 0.5f;

    [SerializeField]
    private Text text;
    [SerializeField]
    private JButton button;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image revealImage;

    /// <summary>
    /// Shared grey-purple tint that SetInactive applies to the background of used cells.
    /// </summary>
    public static readonly Color SelectedColor = new Color32(0x8a, 0x86, 0xa9, 0xff);

    public JButton Button { get { return button; } }
    public Sprite BackgroundSprite { get { return background.sprite; } }

    private int categoryIndex;
    /// <summary>
    /// Takes no arguments because the cell's own indices are captured when Initialize runs with
    /// reactivate.
    /// </summary>
    private Func<QuestionSelectionState> selectAction;
    private int questionIndex;
    private bool revealAnimation;
    private RunningTween revealTween;

    private Sprite defaultSprite;

    public bool Selected { get; private set; }

    public void EnableInteractivity () {
      button.Interactable = true;
    }

    public void DisableInteractivity () {
      button.Interactable = false;
    }

    public void SetInactive () {
      StopRevealAnimation();
      background.color = SelectedColor;
      text.enabled = false;
    }

    public void Initialize (Model.Category category, IGameTheme theme, int categoryIndex, int questionIndex, UnityAction<RectTransform, RectTransform> forAnimationAction, Func<int, int, QuestionSelectionState> selectAction, int amount, ImageProperties revealImgProperties, bool reactivate) {
      this.questionIndex = questionIndex;
      this.categoryIndex = categoryIndex;
      background.color = Color.white;
      text.enabled = true;

      // A selected cell keeps its reveal image off; SetReveal would otherwise re-arm it.
      if (!Selected) {
        SetReveal(revealImgProperties);
      }

      // The first sprite seen is kept as the default so every theme call starts from the same base
      // sprite.
      if (defaultSprite == null) {
        defaultSprite = background.sprite;
      }
      theme.SetQuestionCellBackground(category, categoryIndex, questionIndex, defaultSprite, background);

      // Without reactivate, the previous handler, amount and Selected flag stay as they were.
      if (reactivate) {
          // Animate the button click, will allow the questionbutton to retain the rect that it was animated from for the reveal action button animation.
          this.selectAction = delegate { forAnimationAction(GetComponent<RectTransform>(), revealImage.rectTransform); return selectAction(this.categoryIndex, this.questionIndex); };
          StopRevealAnimation();
          Selected = false;
          SetAmount(amount);
          SetReveal(revealImgProperties);
          BindButtonListener();
      }
    }

    /// <summary>
    /// Does nothing unless SetReveal received image properties. The image starts at alpha 0, tweens
    /// toward 0.5 over 2 seconds, then ping-pongs toward full alpha with 1-second legs until
    /// stopped.
    /// </summary>
    public void StartRevealAnimation () {
      if (!revealAnimation) {
        return;
      }

      revealImage.gameObject.SetActive(true);
      revealImage.SetAlpha(0f);
      revealTween = new RunningTween(FadeInRevealImage ()
        .setOnComplete(() => PulseRevealImage()));
    }

    public void StopRevealAnimation () {
      revealTween.Cancel(false);
      revealAnimation = false;
      revealImage.gameObject.SetActive(false);
    }

    private void SetReveal (ImageProperties imgProperties) {
      revealImage.gameObject.SetActive(false);

      // Null properties mean the cell has no reveal image, so StartRevealAnimation becomes a
      // no-op.
      if(imgProperties == null) {
        revealAnimation = false;
        return;
      }

      revealAnimation = true;
      revealImage.SetWithProperties(imgProperties);
    }

    private void BindButtonListener () {
      button.SetAction(() => {
        if (Selected) {
          return;
        }

        var state = selectAction();
        // A rejected selection leaves the cell untouched so it can be clicked again.
        if (state == QuestionSelectionState.Rejected) {
          return;
        }

        text.gameObject.SetActive(false);
        revealImage.gameObject.SetActive(false);
        Selected = true;
      });
    }

    /// <summary>
    /// Reactivates the text object, which the click handler hides on selection.
    /// </summary>
    private void SetAmount (int amount) {
      text.text = amount.ToString();
      text.gameObject.SetActive(true);
    }

    private LTDescr FadeInRevealImage () {
      return LeanTweenHelper.ImageAlpha(revealImage, REVEAL_IMAGE_PULSE_ALPHA, REVEAL_ANIMATION_TIME);
    }

    private LTDescr PulseRevealImage () {
      return LeanTweenHelper
          .ImageAlpha(revealImage, 1f, REVEAL_ANIMATION_TIME * 0.5f)
          .setLoopPingPong();
    }
  }
}
