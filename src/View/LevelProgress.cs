/*
 * Drives the XP slider and level label. UpdateXp either sets the values at once or plays chained
 * slider tweens that run once per level gained, each ending with a level increment, and then a
 * final flash. In the Lobby scene, Update re-syncs without a tween whenever the cumulative XP
 * changes. It also flips the handle every frame while a tween plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace View
{
    public class LevelProgress : MonoBehaviour
    {
      private const float TWEEN_TIME = 1.4f;
      private const float FLASH_TIME = 0.5f;

      [SerializeField] private Slider slider;
      [SerializeField] private Text levelText;
      [SerializeField] private Image icon;
      [SerializeField] private Image iconOverlay;
      [SerializeField] private Image flashBackground;
      [SerializeField] private Image handle;
      /// <summary>
      /// Fraction of the slider kept filled at zero progress. ApplyDeadzone maps 0 to 1 onto this
      /// value up to 1.
      /// </summary>
      [SerializeField] private float sliderDeadzone;

      Model.User user;
      bool inLobby;

      long lastXp;
      /// <summary>
      /// Level currently shown in the label; 0 means it has not been set yet.
      /// </summary>
      int displayLevel;

      bool flickerHandle;
      bool handleDirection;

      RectTransform sliderRt;

      public RectTransform Slider {
        get {
          // Looks up the RectTransform once and then caches it.
          if (sliderRt == null) {
            sliderRt = slider.GetComponent<RectTransform>();
          }
          return sliderRt;
        }
      }

      public RectTransform Icon {
        get { return icon.rectTransform; }
      }

      Model.User User
      {
        get
        {
          if (user == null) { user = Valrovan.Instance.User; }
          return user;
        }
      }

      public void UpdateXp(bool tween = false, UnityAction onComplete = null)
      {
        // Progress within the current level. For example, 150 cumulative, 100 for this level and
        // 300 for the next gives 0.25. If the next level's XP is not above the current level's,
        // the slider stays full.
        float newSliderValue = 1f;
        if (User.XpForNextLevel > User.XpForCurrentLevel) {
          newSliderValue = (User.CumulativeXp - User.XpForCurrentLevel) /
            (float)(User.XpForNextLevel - User.XpForCurrentLevel);
        }
        if (displayLevel == 0) {
          displayLevel = User.Level;
        }

        if (tween) {
          FadeInHandle();

          float levelsToIncrement = User.Level - displayLevel;
          // Counted in slider lengths, one per level gained plus the final fill. Going from
          // display level 3 to level 5 with 0.25 gives 2.25.
          float totalTweenLength = Mathf.Max(newSliderValue, levelsToIncrement + newSliderValue);
          // The total time is split evenly over the segments. For 2.25, ceil gives 3 segments of
          // about 0.47s each.
          float tweenTime = TWEEN_TIME / Mathf.Max(1f, Mathf.Ceil(totalTweenLength));

          float previousValue = slider.value;
          int tweenIndex = 0;
          // do-while makes sure at least one tween runs, so the final step and onComplete happen
          // even when there is no gain. For 2.25, the segments are 1, 1 and 0.25; the first two
          // raise the label 3→4→5.
          do
          {
            var thisTweenLength = Mathf.Min(1f, totalTweenLength);
            totalTweenLength -= thisTweenLength;

            UnityAction onFinishThisTween = () => IncrementDisplayLevel();
            // Only the last segment sets the true level, final value, handle fade and flash.
            if (totalTweenLength <= 0) {
              onFinishThisTween = () =>
              {
                UpdateLevelText();
                slider.value = ApplyDeadzone(newSliderValue);
                FadeOutHandle().setOnComplete(() => flickerHandle = false);
                AnimateFlash().setDelay(FLASH_TIME / 2).setOnComplete(() => onComplete.SafeInvoke());
              };
            }

            LeanTweenHelper.TweenSlider(slider, previousValue, ApplyDeadzone(thisTweenLength), tweenTime)
              .setDelay(tweenTime * tweenIndex)
              .setOnComplete(() => onFinishThisTween());

            // Later segments fill from empty, after the level rollover.
            previousValue = 0;
            tweenIndex++;
          } while (totalTweenLength > 0);
        } else {
          UpdateLevelText();
          slider.value = ApplyDeadzone(newSliderValue);

          if (onComplete != null) { onComplete(); }
        }
      }

      void IncrementDisplayLevel() {
        displayLevel++;
        levelText.text = displayLevel.ToString();
      }

      void UpdateLevelText() {
        levelText.text = User.Level.ToString();
        displayLevel = User.Level;
      }

      float ApplyDeadzone(float value) {
        // For example, with a deadzone of 0.1, a value of 0.25 becomes 0.325.
        return (value * (1 - sliderDeadzone)) + sliderDeadzone;
      }

      void Start()
      {
        inLobby = SceneManager.GetActiveScene().name == "Lobby";
      }

      void Update()
      {
        if (flickerHandle) {
          // Flips the handle's x scale between 1 and -1 every frame until the fade-out clears
          // flickerHandle.
          int multiplier = handleDirection ? -1 : 1;
          handleDirection = !handleDirection;
          handle.gameObject.transform.localScale = new Vector3(multiplier, 1f, 1f);
        }

        // Auto-sync runs only in the Lobby scene.
        if (inLobby && User.CumulativeXp != lastXp)
        {
          lastXp = User.CumulativeXp;
          UpdateXp(tween: false);
        }
      }

      // ***** ANIMATIONS *****

      LTDescr AnimateFlash() {
        // This local FLASH_TIME sets this animation's timing. The highlight takes four units,
        // about 0.22s. It holds for one unit, then dims over four more, for about 0.5s in all.
        const float FLASH_TIME = 0.5f / 9;
        const float SCALE = 1.3f;
        const float ICON_SCALE = 1.1f;

        const float HIGHLIGHT_TIME = FLASH_TIME * 4;
        const float DIM_TIME = FLASH_TIME * 4;

        LeanTweenHelper.ImageAlpha(
          flashBackground,
          1.0f,
          HIGHLIGHT_TIME
        );

        LeanTweenHelper.ImageAlpha(
          iconOverlay,
          1.0f,
          HIGHLIGHT_TIME
        );

        LeanTween.scale(
          levelText.gameObject,
          new Vector3(SCALE, SCALE, SCALE),
          HIGHLIGHT_TIME
        );

        LeanTween.scale(
          icon.gameObject,
          new Vector3(ICON_SCALE, ICON_SCALE, ICON_SCALE),
          HIGHLIGHT_TIME
        );

        LeanTweenHelper.ImageAlpha(
          flashBackground,
          0f,
          DIM_TIME,
          1f
        ).setDelay(HIGHLIGHT_TIME + FLASH_TIME);

        LeanTweenHelper.ImageAlpha(
          iconOverlay,
          0f,
          DIM_TIME
        ).setDelay(HIGHLIGHT_TIME + FLASH_TIME);

        LeanTween.scale(
          levelText.gameObject,
          Vector3.one,
          HIGHLIGHT_TIME
        ).setDelay(HIGHLIGHT_TIME + FLASH_TIME);

        // Returns the last tween to end, so UpdateXp can attach onComplete to the end of the whole
        // flash.
        return LeanTween.scale(
          icon.gameObject,
          Vector3.one,
          HIGHLIGHT_TIME
        ).setDelay(HIGHLIGHT_TIME + FLASH_TIME);
      }

      LTDescr FadeOutHandle() {
        // Uses the class FLASH_TIME, 0.5s.
        const float FADE_OUT_TIME = FLASH_TIME;

        return LeanTweenHelper.ImageAlpha(
          handle,
          0f,
          FADE_OUT_TIME,
          fromAlpha: null
        );
      }

      void FadeInHandle() {
        const float FADE_IN_TIME = FLASH_TIME / 4;

        // Starts the per-frame handle flip and fades the handle in over 0.125s.
        flickerHandle = true;
        LeanTweenHelper.ImageAlpha(
          handle,
          1f,
          FADE_IN_TIME,
          fromAlpha: null
        );
      }
    }
}
