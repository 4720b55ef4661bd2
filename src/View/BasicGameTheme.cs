/*
 * Plain game theme: it shows the background, hides player container backgrounds and event-point
 * widgets, and delegates floor, background and border art to GameThemeHelper using the stage. Many
 * wagering and cell hooks are empty, so those images keep whatever they already show. Construction
 * takes the stage and rewards, and InitializeWithGameLogic must supply the logic before
 * CollectibleForQuestion reads the selected question.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;

namespace View {
  public class BasicGameTheme : IGameTheme {
    private readonly Model.Stage stage;
    private readonly Game.Rewards rewards;
    private Game.Logic logic;

    public BasicGameTheme(Model.Stage stage, Game.Rewards rewards) {
      this.stage = stage;
      this.rewards = rewards;
    }

    public void InitializeWithGameLogic(Game.Logic logic) {
      this.logic = logic;
    }

    public bool ShowPlayerContainerBackground() {
      return false;
    }

    public bool ShowBackground() {
      return true;
    }

    public bool SelectedCategoryIsThemed() {
      return false;
    }

    public void SetupEventIcon(GameObject eventPointsContainer, Image eventPointsIcon, TMPro.TextMeshProUGUI eventPointsText) {
      eventPointsContainer.SetActive(false);
    }

    public void SetFloorSprite(Image floor) {
      GameThemeHelper.SetFloorSprite(stage, floor);
    }

    public void SetBackground(Image background) {
      GameThemeHelper.SetBackground(stage, background);
    }

    public void SetBackgroundAdditions(Transform container) {
      GameThemeHelper.SetBackgroundAdditions(stage, container);
    }

    public GameObject SetupBorder(GameObject borderContainer) {
      return GameThemeHelper.SetupThemedCategoryBorder(stage, borderContainer);
    }

    public void SetupBorderForWagering(GameObject borderContainer, Image borderTop, Image borderLeft, Image borderRight, Image borderBottom, bool finalJeopardy, GameObject questionCounter) {
    }

    /// <summary>
    /// The Daily Double header shows for regular wagers, while the Final Jeopardy background and
    /// frame show only when finalJeopardy is true, so exactly one set is visible.
    /// </summary>
    public void SetupHeaderForWagering(GameObject dailyDoubleHeader, GameObject finalJeopardyHeaderBg, GameObject finalJeopardyTitleFrame, bool finalJeopardy) {
      dailyDoubleHeader.gameObject.SetActive(!finalJeopardy);
      finalJeopardyHeaderBg.gameObject.SetActive(finalJeopardy);
      finalJeopardyTitleFrame.SetActive(finalJeopardy);
    }

    public void SetCategoryCellBackground(Model.Category category, int index, Sprite defaultSprite, Image background) {
    }

    public void SetQuestionCellBackground(Model.Category category, int categoryIndex, int questionIndex, Sprite defaultSprite, Image background) {
    }

    public void SetQuestionCounterSprite(global::View.Counter questionCounter) {
    }

    public void SetupQuestionWager(Image background, Sprite defaultSprite) {
    }

    public void SetupQuestionEventPoints(GameObject container, Image eventPointsIcon, TMPro.TextMeshProUGUI themeMultiplierText) {
        container.SetActive(false);
    }

    /// <summary>
    /// Returns null when no rewards object was given. Otherwise it takes the collectible for the
    /// currently selected question and asks for its "Small" icon.
    /// </summary>
    public Sprite CollectibleForQuestion() {
        if (rewards == null) {
            return null;
        }
        return rewards.GetCollectibleForQuestion(logic.SelectedQuestion).Icon("Small");
    }

    /// <summary>
    /// The category is not used; the icon properties come from the subject alone, with a null
    /// second argument.
    /// </summary>
    public ImageProperties SubjectRevealProperties(string subject, Model.Category category) {
      return Gilbert.GetSubjectIconImageProperties(subject, null);
    }
  }
}
