using UnityEngine;
using UnityEngine.Events;
using View;

/// <summary>
/// Moves the chosen clue's cell between the board and the clue: out to the centre before the
/// clue shows (or down to the daily double wager), and back to its board slot afterwards while
/// the score it earned flies to the player.
/// </summary>
public class CategoryQuestionTransitioner : MonoBehaviour
{
    [SerializeField] private QuestionCellAnimator cellAnimator;

    private CategoryQuestionTransitionerData data;

    public void Initialize(CategoryQuestionTransitionerData data)
    {
        this.data = data;
        cellAnimator.ResetColour();
        cellAnimator.Initialize(data);
    }

    /// <summary>
    /// Starts the cell's flight and tells the caller at once how long the clue view should wait:
    /// the whole flight, bonus reveals included.
    /// </summary>
    public void PlayCategoryToQuestion(UnityAction<float> onStart)
    {
        cellAnimator.GoToCenter();
        onStart.SafeInvoke(cellAnimator.TotalTime);
    }

    /// <summary>
    /// The daily double banner plays for the game's daily double time before the wager view
    /// comes in.
    /// </summary>
    public void PlayCategoryToDailyDouble(UnityAction<float> onStart)
    {
        float moveTime = cellAnimator.GoToDailyDouble();
        onStart.SafeInvoke(Mathf.Max(moveTime, GameController.DailyDoubleAnimationTime));
    }

    /// <summary>
    /// Brings the cell back to the centre, swaps the clue for the board (onStart), flies the
    /// score to the local player, then returns the cell to its slot and calls onComplete. Only a
    /// clue that changed the score shows the amount; a pass or a timed out clue comes back without
    /// it.
    /// </summary>
    public void PlayQuestionToCategory(UnityAction onStart, UnityAction onComplete, Game.Logic.AnswerState lastAnswerState, int indexOfLastAnswerSelected)
    {
        // A timed out wager counts as Wrong with no answer picked (index -1), and still costs the
        // amount, so the state alone decides.
        bool scoreChanged = lastAnswerState == Game.Logic.AnswerState.Correct || lastAnswerState == Game.Logic.AnswerState.Wrong;

        gameObject.SetActive(true);
        float toCenter = cellAnimator.GoToCenter(scoreChanged);
        onStart.SafeInvoke();

        this.Schedule(toCenter, () =>
        {
            Players players = data.Players;
            float scoreTime = cellAnimator.AnimateScore(
                scoreChanged ? lastAnswerState : Game.Logic.AnswerState.Pass,
                players.UserPlayerRectTransform,
                players.AnimatePlayers,
                players.FlashUserPlayer);

            cellAnimator.ReturnToOriginalPosition(scoreTime, null, () =>
            {
                gameObject.SetActive(false);
                onComplete.SafeInvoke();
            });
        });
    }

    public void UpdateQuestionCellAmount(int amount)
    {
        cellAnimator.UpdateAmount(amount);
    }
}
