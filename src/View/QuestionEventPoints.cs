/*
 * Lets the game theme fill in the event-points icon and multiplier text for a question.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace View
{
    public class QuestionEventPoints : MonoBehaviour
    {
        [SerializeField] private Image eventPointsIcon;
        [SerializeField] private TextMeshProUGUI themeMultiplierText;

        public void Initialize(IGameTheme theme)
        {
            theme.SetupQuestionEventPoints(gameObject, eventPointsIcon, themeMultiplierText);
        }
    }
}
