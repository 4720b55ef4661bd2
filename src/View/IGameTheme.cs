/*
 * Declares what a game theme must provide. It takes the game Logic, answers whether backgrounds
 * should show and whether the selected category is themed, and styles Images, GameObjects and
 * containers that callers pass in. Cell and wager setup calls get a default sprite along with the
 * target Image.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Game;

namespace View
{
    public interface IGameTheme
    {
        void InitializeWithGameLogic(Logic logic);

        bool ShowPlayerContainerBackground();
        bool ShowBackground();
        bool SelectedCategoryIsThemed();

        void SetupEventIcon(GameObject eventPointsContainer, Image eventPointsIcon, TextMeshProUGUI eventPointsText);
        void SetFloorSprite(Image floor);
        void SetBackground(Image background);
        void SetBackgroundAdditions(Transform container);
        /// <summary>
        /// This is the only setup call that returns a GameObject; what it returns is left to the
        /// implementation.
        /// </summary>
        GameObject SetupBorder(GameObject borderContainer);
        /// <summary>
        /// The finalJeopardy flag lets one method handle both final jeopardy and other wagering.
        /// </summary>
        void SetupBorderForWagering(
            GameObject borderContainer,
            Image borderTop, 
            Image borderLeft, 
            Image borderRight, 
            Image borderBottom,
            bool finalJeopardy,
            GameObject questionCounter);
        void SetupHeaderForWagering(
            GameObject dailyDoubleHeader,
            GameObject finalJeopardyHeaderBg,
            GameObject finalJeopardyTitleFrame,
            bool finalJeopardy);
        void SetCategoryCellBackground(Model.Category category, int index, Sprite defaultSprite, Image background);
        /// <summary>
        /// Passing both indices lets a theme vary each cell by its grid position.
        /// </summary>
        void SetQuestionCellBackground(Model.Category category, int categoryIndex, int questionIndex, Sprite defaultSprite, Image background);
        void SetQuestionCounterSprite(Counter questionCounter);
        void SetupQuestionWager(Image background, Sprite defaultSprite);
        void SetupQuestionEventPoints(GameObject container, Image eventPointsIcon, TextMeshProUGUI themeMultiplierText);
        Sprite CollectibleForQuestion();

        ImageProperties SubjectRevealProperties(string subject, Model.Category category);
    }
}
