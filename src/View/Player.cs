/*
 * Drives one player's on-screen cell. Initialize or InitializeStandalone stores the mode and the
 * GamePlayer model, then fills in the name, cash, avatar, backgrounds, title holder and best-score
 * indicator, and picks an animator controller by mode. AnimateCash, AnimateScoreChange and the
 * icon animations add every tween they start to runningTweens, so Reset can cancel them all and
 * restore scale, icons and opacity. Initialize must run before Reset or any animation, because it
 * creates runningTweens and records the score-change text's start position. Visibility is
 * canvasGroup alpha, and a hidden flag decides whether PopIn plays its sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;
using Utilities;

namespace View
{
	public class Player : MonoBehaviour
	{
		/// <summary>
		/// Share of the score-change text's run spent fading: with a 4 s run, the fades get 2.8 s.
		/// </summary>
		private const float FRACTION_OF_FLOAT_TIME_TO_FADE_SCORE_CHANGE_TEXT = 0.7f;
		/// <summary>
		/// Multiplier on the icon intro time before the icons fade out: an intro of 1 s starts the
		/// fade-out after 4 s.
		/// </summary>
		private const float TIME_BEFORE_FADING_OUT_DAILY_DOUBLE = 4;
		/// <summary>
		/// The score-change text runs for twice the cash animation time given to
		/// AnimateScoreChange.
		/// </summary>
		private const float TIME_TO_ANIMATE_SCORE_CHANGE_TEXT_VS_DD_INTRO = 2;

		public bool AI { get; private set; }

		/// <summary>
		/// Static, so it affects every Player. When true and both daily-double images are assigned,
		/// the daily-double icon plays even without showDailyDouble, and the pass and doubler icons
		/// are then skipped.
		/// </summary>
		public static bool AlwaysShowDailyDoubleAnimations { get; set; }
		[SerializeField]
		private Text playerName;
		[SerializeField]
		private Text cashText;
		[SerializeField]
		private Text scoreChangeText;
		[SerializeField]
		private Image avatar;
		[SerializeField]
		private Image rank;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private Image dailyDoubleText;
		[SerializeField]
		private Image dailyDoubleBg;
		[SerializeField]
		private Image passImage;
		[SerializeField]
		private Image pointDoublerImage;
		[SerializeField]
		private Canvas canvas;
		[SerializeField]
		private TextType pointsSize;
		[SerializeField]
		private RectTransform rectTransform;
		[SerializeField]
		private Image cellBackground;
		[SerializeField]
		private Image crown;
		[SerializeField]
		private PrefabInstantiator titleHolderPrefabber;
		[SerializeField]
		private Image playerProfileBackground;
		[SerializeField]
		private Sprite playerProfileBackgroundSprite;
		[SerializeField]
		private Sprite opponentProfileBackgroundSprite;
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private GameObject bestScoreIndicator;
		[SerializeField]
		private GameObject bestScoreFullText;
		[SerializeField]
		private GameObject bestScoreCroppedText;
		[SerializeField]
		private GamePlayerAnimator gamePlayerAnimator;
		[SerializeField]
		private GameObject starburst;
		[SerializeField]
		private RuntimeAnimatorController gamePlayerController;
		[SerializeField]
		private RuntimeAnimatorController resultsPlayerController;
		[SerializeField]
		private float scoreChangeTextAnimationDistance;
		/// <summary>
		/// Created in Initialize and holds every tween started here, so Reset can cancel them
		/// together.
		/// </summary>
		private TweenCollection runningTweens;
		private PlayerMode mode;
		private GamePlayer playerModel;
		/// <summary>
		/// Captured in Initialize and restored by Reset, because the float-up tween moves the text.
		/// </summary>
		private Vector3 initialScoreChangePosition;
		/// <summary>
		/// Starts true, so the first PopIn plays the pop-in sound.
		/// </summary>
		private bool hidden = true;

		public GamePlayerAnimator Animator
		{
			get { return gamePlayerAnimator; }
		}

		public RectTransform RectTransform
		{
			get { return rectTransform; }
		}

		public Image Rank
		{
			get { return rank; }
		}

		/// <summary>
		/// The crown flag also serves as crownHolder, which picks the cropped or full best-score
		/// text. The rank comes from model.Rank through SetRank's clamp.
		/// </summary>
		public void InitializeStandalone(GamePlayer model, bool showCrown = false, bool showRank = true)
		{
			crown.gameObject.SetActive(showCrown);
			Initialize(PlayerMode.Standalone, model, showCrown);
			if (showRank)
			{
				SetRank(model.Rank);
			}
			else
			{
				rank.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The model must be stored before CreateTitleHolder and ToggleBestScoreIndicator, which
		/// read playerModel. Both the opponent background and the AI flag derive from the model not
		/// being the active player.
		/// </summary>
		public void Initialize(PlayerMode mode, GamePlayer model, bool crownHolder = false)
		{
			this.mode = mode;
			runningTweens = new TweenCollection();
			// Recorded before any float-up tween has moved the text.
			initialScoreChangePosition = scoreChangeText.transform.localPosition;

			playerModel = model;

			SetName(model.Moniker);
			SetCash(model.Winnings);
			SetImage(model.AvatarTexture);

			SetBackground(!model.IsActivePlayer);
			SetAI(!model.IsActivePlayer);
			CreateTitleHolder();
			ToggleBestScoreIndicator(crownHolder);

			// Relies on the mode set at the top of this method.
			SetAnimatorController();
		}

        public void InitializeAnimatorForResults(bool endOfGame)
        {
            // Reads playerModel, so Initialize must have run first.
            Animator.InitializeForResults(playerModel, playerModel.Rank, endOfGame);
        }

		public void SetName(string playerName)
		{
			this.playerName.text = playerName;
		}

		public void SetAI(bool ai)
		{
			AI = ai;
		}

		public void SetCash(int cash)
		{
			cashText.text = TextFormatter.PointsFormattedWithCommas(cash, pointsSize);
		}

		public void SetBackground(bool isOpponent)
		{
			// The sprite is loaded from Resources on every call.
			string path = isOpponent ? "Images/Player/OpponentCellBackground" : "Images/Player/PlayerCellBackground";
			cellBackground.sprite = Resources.Load<Sprite>(path);
			playerProfileBackground.sprite = isOpponent ? opponentProfileBackgroundSprite : playerProfileBackgroundSprite;
		}

		/// <summary>
		/// Sets alpha to 0 and marks the cell hidden, so the next PopIn plays the sound again.
		/// </summary>
		public void MakeInvisibleAndPrepareToPopIn()
		{
			Hide();
			gamePlayerAnimator.PrepareToPopIn();
			hidden = true;
		}

		/// <summary>
		/// The cash text counts up while it pulses. With animationTime 2, each step is 0.5 s: it
		/// scales up to 1.4 over 0.5 s, waits 1 s, then scales back over 0.5 s, ending at 2 s.
		/// </summary>
		public void AnimateCash(int prevCash, int newCash, float animationTime)
		{
			LTDescr tween = LeanTweenHelper.TweenPoints(cashText, prevCash, newCash, animationTime, pointsSize);
			runningTweens.Add(tween);

			float animationTimeStep = animationTime / 4f;
			ScaleUpScore(animationTimeStep).setOnComplete(delegate
			{
				ScaleScoreBackToRegularSize(animationTimeStep);
			});
		}

		public void Flash()
		{
			gamePlayerAnimator.Flash();
		}

		public void SetImage(Texture2D avatarTexture)
		{
			if (avatar != null)
			{
				// Skipped when no avatar image is assigned.
				avatar.sprite = Gilbert.SpriteFromTexture2D(avatarTexture);
			}
		}

		public void PopIn(UnityAction onComplete = null)
		{
			// The sound plays only when coming out of the hidden state; repeated PopIn calls
			// animate silently.
			if (hidden)
			{
				MasterAudio.FireCustomEvent("playerPopIn", Vector3.zero, true);
			}

			hidden = false;
			gamePlayerAnimator.PopIn(onComplete);
		}

		public void SetAnimatorEnabled(bool enabled)
		{
			if (gamePlayerAnimator == null)
				return;
			gamePlayerAnimator.SetEnabled(enabled);
		}

		/// <summary>
		/// Undoes animation state: scales, icons, and the score-change text and its position. It
		/// then cancels and clears the tracked tweens and restores full opacity. The daily-double
		/// pair is hidden only when both images are assigned.
		/// </summary>
		public void Reset()
		{
			gameObject.transform.localScale = Vector3.one;
			cashText.rectTransform.localScale = Vector3.one;
			SetAnimatorEnabled(true);
			if (dailyDoubleBg != null && dailyDoubleText != null)
			{
				dailyDoubleBg.gameObject.SetActive(false);
				dailyDoubleText.gameObject.SetActive(false);
			}
			if (passImage != null)
			{
				passImage.gameObject.SetActive(false);
			}
			if (pointDoublerImage != null)
			{
				pointDoublerImage.gameObject.SetActive(false);
			}

			scoreChangeText.gameObject.SetActive(false);
			scoreChangeText.transform.localPosition = initialScoreChangePosition;

			foreach (RunningTween tween in runningTweens)
			{
				tween.Cancel(false);
			}

			runningTweens.Clear();

			MakeSolid();
		}

		public void SetSortingOrder(int order)
		{
			canvas.sortingOrder = order;
		}

		/// <summary>
		/// Does nothing when no canvasGroup is assigned.
		/// </summary>
		public void MakeTranslucent(float alpha = 0.7f)
		{
			if (canvasGroup != null)
			{
				canvasGroup.alpha = alpha;
			}
		}

		public void MakeSolid()
		{
			if (canvasGroup != null)
			{
				canvasGroup.alpha = 1f;
			}
		}

		public void Hide()
		{
			MakeTranslucent(0f);
		}

		/// <summary>
		/// At most one icon plays, in the priority daily double, pass, doubler; a missing image
		/// falls through to the next check. A pass sets the translated text, but a nonzero change
		/// overwrites it. With neither, no text animates and finishedCallback is not called.
		/// Example: prev 100, new 300 gives TextFormatter.Signed(200), animated for twice
		/// cashAnimationTime.
		/// </summary>
		public void AnimateScoreChange(
			bool showDailyDouble, bool showPass, bool showDoubler, int prevCashAmount,
			int newCashAmount, float cashAnimationTime,
			UnityAction finishedCallback
		)
		{
			// this is important for interim/final results which don't always display a score change text
			bool requiresScoreChangeFeedback = false;

			if ((showDailyDouble || AlwaysShowDailyDoubleAnimations) &&
				dailyDoubleText != null && dailyDoubleBg != null)
			{
				AnimateDailyDouble
				(cashAnimationTime);
			}
			else if (showPass && passImage != null)
			{
				AnimatePass(cashAnimationTime);
			}
			else if (showDoubler && pointDoublerImage != null)
			{
				AnimatePointDoubler(cashAnimationTime);
			}

			if (showPass)
			{
				scoreChangeText.text = TranslationStore.GetTranslation("pass");
				requiresScoreChangeFeedback = true;
			}

			int scoreChange = newCashAmount - prevCashAmount;

			if (scoreChange != 0)
			{
				scoreChangeText.text = TextFormatter.Signed(scoreChange);
				requiresScoreChangeFeedback = true;
			}

			if (requiresScoreChangeFeedback)
			{
				AnimateScoreChangeText(cashAnimationTime * TIME_TO_ANIMATE_SCORE_CHANGE_TEXT_VS_DD_INTRO, finishedCallback);
			}
		}

		public void SetRank(int rank)
		{
			this.rank.gameObject.SetActive(true);
			// Out-of-range ranks are clamped: 0 shows rank 1 and 5 shows rank 3.
			rank = Mathf.Clamp(rank, 1, 3);
			this.rank.sprite = Gilbert.GameRankIcon(rank);
		}

		public void AnimateDailyDouble(float animationIntroTime)
		{
			AnimateIcon(animationIntroTime, dailyDoubleText);
		}

		public void AnimatePass(float animationIntroTime)
		{
			AnimateIcon(animationIntroTime, passImage);
		}

		public void AnimatePointDoubler(float animationIntroTime)
		{
			AnimateIcon(animationIntroTime, pointDoublerImage);
		}

		private void SetAnimatorController()
		{
			if (animator == null)
				return;
			// Standalone keeps whatever controller is already assigned, but Rebind still runs in
			// every mode.
			switch (mode)
			{
				case PlayerMode.InterimResults:
				case PlayerMode.FinalResults:
					animator.runtimeAnimatorController = resultsPlayerController;
					break;
				case PlayerMode.Category:
				case PlayerMode.Wagering:
					animator.runtimeAnimatorController = gamePlayerController;
					break;
				case PlayerMode.Standalone:
					break;
			}
			animator.Rebind();
		}

		/// <summary>
		/// Category and both results modes override sorting, so SetSortingOrder takes effect;
		/// wagering and standalone follow the parent canvas order.
		/// </summary>
		private void SetCanvas()
		{
			switch (mode)
			{
				case PlayerMode.Category:
				case PlayerMode.InterimResults:
				case PlayerMode.FinalResults:
					canvas.overrideSorting = true;
					break;
				case PlayerMode.Wagering:
				case PlayerMode.Standalone:
					canvas.overrideSorting = false;
					break;
			}
		}

		/// <summary>
		/// Shared by all three icons, each drawn over dailyDoubleBg. Example with an intro of 1 s:
		/// the background fades in over 0–0.25 s, the icon fades in over 0.25–0.5 s, and the pop
		/// runs over 0.75 s after a 0.25 s delay. Both then fade out over 1 s after a 4 s delay.
		/// </summary>
		private void AnimateIcon(float animationIntroTime, Image icon)
		{
			dailyDoubleBg.gameObject.SetActive(true);
			dailyDoubleBg.SetAlpha(0);
			icon.gameObject.SetActive(true);
			icon.SetAlpha(0);
			icon.transform.localScale = Vector3.zero;
			float quarterAnimationTime = animationIntroTime / 4;
			FadeInIcon(quarterAnimationTime, icon);
			TweenCollection popInTweens = LeanTweenHelper.PopIn(icon.gameObject, 1.3f, quarterAnimationTime * 3);
			popInTweens.AddDelay(quarterAnimationTime);
			foreach (RunningTween bubbleTween in popInTweens)
			{
				runningTweens.Add(bubbleTween);
			}
			FadeOutIconAfterDelay(animationIntroTime, animationIntroTime * TIME_BEFORE_FADING_OUT_DAILY_DOUBLE, icon);
		}

		/// <summary>
		/// Example with animationTime 4: fade time is 2.8. The text fades in over 0.7 s, then fades
		/// out over 0.7 s after a further 2.1 s, so finishedCallback runs at 3.5 s. The float-up
		/// runs over the full 4 s alongside.
		/// </summary>
		private void AnimateScoreChangeText(float animationTime, UnityAction finishedCallback)
		{
			scoreChangeText.gameObject.SetActive(true);
			scoreChangeText.SetAlpha(0);
			float fadeAnimationTime = animationTime * FRACTION_OF_FLOAT_TIME_TO_FADE_SCORE_CHANGE_TEXT;

			FadeInScoreChangeText(fadeAnimationTime / 4)
				.setOnComplete(delegate { FadeOutScoreChangeText(fadeAnimationTime).setOnComplete(delegate { finishedCallback(); }); });

			LTDescr floatUpTween = LeanTweenHelper.FloatTextUp(
				scoreChangeText, scoreChangeTextAnimationDistance, animationTime
			);
			runningTweens.Add(floatUpTween);
		}

		private void FadeInIcon(float animationTime, Image icon)
		{
			LTDescr dailyDoubleBgTween = LeanTweenHelper.ImageAlpha(dailyDoubleBg, 1, animationTime);
			runningTweens.Add(dailyDoubleBgTween);

			// Delayed by one step, so the icon appears after its background has faded in.
			LTDescr ddTextTween = LeanTweenHelper.ImageAlpha(icon, 1, animationTime).setDelay(animationTime);
			runningTweens.Add(ddTextTween);
		}

		private void FadeOutIconAfterDelay(float animationTime, float delay, Image icon)
		{
			// On completion both images are deactivated, so the next animation starts from a
			// hidden state.
			LTDescr dailyDoubleBgTween = LeanTweenHelper.ImageAlpha(dailyDoubleBg, 0, animationTime, 1)
				.setDelay(delay)
				.setOnComplete(delegate { dailyDoubleBg.gameObject.SetActive(false); });
			runningTweens.Add(dailyDoubleBgTween);

			LTDescr dailyDoubleTextTween = LeanTweenHelper.ImageAlpha(icon, 0, animationTime, 1)
				.setDelay(delay)
				.setOnComplete(delegate { icon.gameObject.SetActive(false); });
			runningTweens.Add(dailyDoubleTextTween);
		}

		private LTDescr FadeInScoreChangeText(float animationTime)
		{
			LTDescr tween = LeanTween.alphaText(scoreChangeText.rectTransform, 1, animationTime);
			runningTweens.Add(tween);
			return tween;
		}

		private LTDescr FadeOutScoreChangeText(float animationTime)
		{
			float fraction = animationTime / 4;

			// Holds full alpha for three quarters of the time, then fades over the last quarter.
			LTDescr tween = LeanTween.alphaText(scoreChangeText.rectTransform, 0, fraction).setDelay(fraction * 3)
				.setOnComplete(delegate { scoreChangeText.gameObject.SetActive(false); });

			runningTweens.Add(tween);
			return tween;
		}

		private LTDescr ScaleUpScore(float animationTime)
		{
			LTDescr tween = LeanTween.scale(cashText.gameObject, new Vector3(1.4f, 1.4f, 1.4f), animationTime);
			runningTweens.Add(tween);
			return tween;
		}

		private LTDescr ScaleScoreBackToRegularSize(float animationTime)
		{
			LTDescr tween = LeanTween.scale(cashText.gameObject, new Vector3(1f, 1f, 1f), animationTime)
				.setDelay(animationTime * 2);
			runningTweens.Add(tween);
			return tween;
		}

		private void CreateTitleHolder()
		{
			TitleHolder titleHolder = titleHolderPrefabber.Instantiate<TitleHolder>();
			titleHolder.Initialize(playerModel.EquippedTitle);
		}

		private void ToggleBestScoreIndicator(bool activeCrown)
		{
			// The starburst and indicator follow the model's BeatBestScore. The crown flag only
			// picks the cropped or the full text, and exactly one of the two is active.
			bool beatBestScoreBalance = playerModel.BeatBestScore;
			starburst.SetActive(beatBestScoreBalance);
			bestScoreIndicator.SetActive(beatBestScoreBalance);
			bestScoreCroppedText.SetActive(activeCrown);
			bestScoreFullText.SetActive(!activeCrown);
		}

		/// <summary>
		/// The sorting override is reapplied each time the object is enabled.
		/// </summary>
		private void OnEnable()
		{
			SetCanvas();
		}
	}
}
