using UnityEngine;
using UnityEngine.Events;
using View;

/// <summary>
/// Moves the wager just placed from the wager screen onto the clue.
/// </summary>
public class WageringQuestionTransitioner : MonoBehaviour
{
    [SerializeField] private WagerAmountAnimator wagerAmountAnimator;

    public void Initialize(int amount, IGameTheme theme)
    {
        gameObject.SetActive(true);
        wagerAmountAnimator.gameObject.SetActive(true);
        wagerAmountAnimator.Initialize(amount, theme);
    }

    /// <summary>
    /// Starts the wager's flight and tells the caller at once how long the clue view should wait
    /// for it to land.
    /// </summary>
    public void PlayWageringToQuestion(UnityAction<float> onTransition)
    {
        float flightTime = wagerAmountAnimator.GoToWagerAmount();
        onTransition.SafeInvoke(flightTime);
        this.Schedule(flightTime, () => wagerAmountAnimator.gameObject.SetActive(false));
    }
}
