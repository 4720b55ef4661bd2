/*
 * Supplies event-stage visuals to game views through IGameTheme. The Stage and Rewards come from
 * the constructor, and Logic arrives later through InitializeWithGameLogic.
 * SelectedCategoryIsThemed, SetupQuestionWager, CollectibleForQuestion and the event point text
 * all read logic, so that call must come first. Most setup methods ask StageHelper whether a
 * category is themed and use the stage's sprite when it is. They fall back to the caller's default
 * sprite when it is not, or when the stage returns null.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Model;
using Game;

namespace View
{
	public class EventGameTheme : IGameTheme
	{
		private readonly Model.Stage stage;
		private readonly Rewards rewards;
		/// <summary>
		/// Not readonly because it is set after construction; it stays null until
		/// InitializeWithGameLogic runs.
		/// </summary>
		private Logic logic;

		public EventGameTheme(Model.Stage stage, Rewards rewards)
		{
			this.stage = stage;
			this.rewards = rewards;
		}

		public void InitializeWithGameLogic(Logic logic)
		{
			this.logic = logic;
		}

		public bool ShowPlayerContainerBackground()
		{
			return false;
		}

		public bool ShowBackground()
		{
			return true;
		}

		public bool SelectedCategoryIsThemed()
		{
			//Themed questions can only be obtained from Stages, so use Logic.SelectedCategory to check if it has a Stage.
			if (logic.SelectedCategory == null) {
				// A null selection counts as not themed instead of throwing.
				return false;
			}
			return logic.SelectedCategory.IsThemed(stage.PackReference);
		}


		#region Setup Views

		/// <summary>
		/// Shows the event points badge with the stage icon and the point count for the current
		/// selection.
		/// </summary>
		public void SetupEventIcon(GameObject eventPointsContainer, Image eventPointsIcon, TextMeshProUGUI eventPointsText)
		{
			eventPointsIcon.sprite = stage.ThemedStageIcon();
			eventPointsContainer.gameObject.SetActive(true);
			eventPointsText.text = EventPointText();
		}

		public void SetFloorSprite(Image floor)
		{
			GameThemeHelper.SetFloorSprite(stage, floor);
		}

		public void SetBackground(Image background)
		{
			GameThemeHelper.SetBackground(stage, background);
		}

		public void SetBackgroundAdditions(Transform container)
		{
			GameThemeHelper.SetBackgroundAdditions(stage, container);
		}

		public GameObject SetupBorder(GameObject borderContainer)
		{
			return GameThemeHelper.SetupThemedCategoryBorder(stage, borderContainer);
		}

		/// <summary>
		/// A stage border prefab replaces the four plain border images. Without one, the plain
		/// images get stage sprites and are shown, and the bottom image keeps whatever sprite it
		/// already had.
		/// </summary>
		public void SetupBorderForWagering(GameObject borderContainer, Image borderTop, Image borderLeft, Image borderRight, Image borderBottom, bool finalJeopardy, GameObject questionCounter)
		{
			GameObject themedCategoryBorder = stage.InstantiateThemedCategoryBorder();
			if (themedCategoryBorder) {
				themedCategoryBorder.transform.SetParent(borderContainer.transform, false);
				borderContainer.SetActive(true);
				borderTop.gameObject.SetActive(false);
				borderLeft.gameObject.SetActive(false);
				borderRight.gameObject.SetActive(false);
				borderBottom.gameObject.SetActive(false);
			}
			else {
				borderLeft.sprite = stage.BorderSide();
				borderRight.sprite = stage.BorderSide();
				borderTop.sprite = stage.BorderTop();
				borderTop.gameObject.SetActive(true);
				borderLeft.gameObject.SetActive(true);
				borderRight.gameObject.SetActive(true);
				borderBottom.gameObject.SetActive(true);
			}

			// Only a themed border in final jeopardy hides the question counter. The border then
			// adjusts itself if it carries a ThemedCategoryBorder component.
			if (themedCategoryBorder && finalJeopardy) {
				questionCounter.SetActive (false);
				ThemedCategoryBorder border = themedCategoryBorder.GetComponent<ThemedCategoryBorder> ();
				if (border) {
					border.AdjustForFinalJeopardy ();
				}
			}
		}

		/// <summary>
		/// All three headers are hidden whatever finalJeopardy is, so this theme shows none of them
		/// while wagering.
		/// </summary>
		public void SetupHeaderForWagering(GameObject dailyDoubleHeader, GameObject finalJeopardyHeaderBg, GameObject finalJeopardyTitleFrame, bool finalJeopardy)
		{
			dailyDoubleHeader.gameObject.SetActive(false);
			finalJeopardyHeaderBg.gameObject.SetActive(false);
			finalJeopardyTitleFrame.gameObject.SetActive(false);
		}

		public void SetCategoryCellBackground(Model.Category category, int index, Sprite defaultSprite, Image background)
		{
			if (StageHelper.IsCategoryThemed(category, stage))
			{
				// The ?? falls back to defaultSprite when the stage has no icon for this category
				// index.
				background.sprite = stage.ThemedCategoryIcon(index) ?? defaultSprite;
				return;
			}
			background.sprite = defaultSprite;
		}
		
		public void SetQuestionCellBackground(Model.Category category, int categoryIndex, int questionIndex, Sprite defaultSprite, Image background)
		{
			if (StageHelper.IsCategoryThemed(category, stage))
			{
				background.sprite = stage.ThemedCategoryQuestionIcon(categoryIndex, questionIndex) ?? defaultSprite;
				return;
			}
			background.sprite = defaultSprite;
		}

		public void SetQuestionCounterSprite(Counter questionCounter)
		{
			// When the stage has no question_mark icon, the counter keeps its current to-be-seen
			// sprite.
			Sprite questionMarkSprite = stage.Icon("question_mark");
			if (questionMarkSprite)
			{
				questionCounter.SetToBeSeenSprite(questionMarkSprite);
			}
		}

		public void SetupQuestionWager(Image background, Sprite defaultSprite)
		{
			// Checks the category currently selected in logic, not one passed in by the caller.
			if (StageHelper.IsCategoryThemed(logic.SelectedCategory, stage))
			{
				background.sprite = stage.ThemedQuestionCell() ?? defaultSprite;
				return; 
			}

			background.sprite = defaultSprite;
		}

		public void SetupQuestionEventPoints(GameObject container, Image eventPointsIcon, TextMeshProUGUI themeMultiplierText)
		{
			container.SetActive(true);
			eventPointsIcon.sprite = stage.ThemedStageIcon();
			themeMultiplierText.text = EventPointText();
		}

		public Sprite CollectibleForQuestion()
		{
			// Returns the Small icon of the collectible that rewards assigns to the selected
			// question.
			var collectible = rewards.GetCollectibleForQuestion(logic.SelectedQuestion);
			return collectible.Icon("Small");
		}

		public ImageProperties SubjectRevealProperties(string subject, Model.Category category)
		{
			// Only themed categories pass the stage's asset bundle name; all others pass null.
			string bundleName = StageHelper.IsCategoryThemed(category, stage)? stage.AssetBundleName : null;
			return Gilbert.GetSubjectIconImageProperties(subject, bundleName);
		}

		private string EventPointText()
		{
			// A themed selection earns PointsForThemedQuestion. Anything else, including no
			// selection, earns the non-themed amount, which is then formatted by LeadingCount.
			int points = SelectedCategoryIsThemed ()? 
				EventStore.PointsForThemedQuestion : EventStore.PointsForNonThemedQuestion;
			return TextFormatter.LeadingCount(points);
		}

		#endregion
	}
}
