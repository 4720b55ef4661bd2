/*
 * Draws one question token in the counter, using one fill image for each answer state. SetState
 * first clears every fill and the raised offset, then shows the matching fill, so calling it
 * repeatedly never stacks fills. SetAsCurrent raises the token afterwards.
 */
using static Game.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace View {
  public class CounterToken : MonoBehaviour {
    [SerializeField]
    private RectTransform containerRectTransform;
    [SerializeField]
    private Image toBeSeenFill;
    [SerializeField]
    private Image correctAnswerFill;
    [SerializeField]
    private Image wrongAnswerFill;
    [SerializeField]
    private Image passFill;
    [SerializeField]
    private CanvasGroup canvasGroup;

    public RectTransform ContainerTransform { get { return containerRectTransform; } }
    public CanvasGroup CanvasGroup { get { return canvasGroup; } }

    public void SetState (AnswerState state) {
      DisableAll();
      // Any state other than these four leaves every fill hidden.
      switch (state) {
        case AnswerState.Correct: SetAsCorrect();
          break;
        case AnswerState.Pass: SetAsPassed ();
          break;
        case AnswerState.Wrong: SetAsWrong ();
          break;
        case AnswerState.ToBeSeen: SetAsToBeSeen ();
          break;
      }
    }

    public void SetAsCurrent () {
      // Moves the bottom edge to -5 so the current token stands out; DisableAll resets it to zero,
      // so SetState clears the current mark.
      containerRectTransform.offsetMin = new Vector2(containerRectTransform.offsetMin.x, -5f);
    }

    public void SetToBeSeenSprite (Sprite sprite) {
      toBeSeenFill.sprite = sprite;
    }

    private void SetAsPassed () {
      passFill.gameObject.SetActive(true);
    }

    private void SetAsWrong () {
      wrongAnswerFill.gameObject.SetActive(true);
    }

    private void SetAsCorrect () {
      correctAnswerFill.gameObject.SetActive(true);
    }

    private void SetAsToBeSeen () {
      toBeSeenFill.gameObject.SetActive(true);
    }

    private void DisableAll () {
      containerRectTransform.offsetMin = Vector2.zero;

      correctAnswerFill.gameObject.SetActive(false);
      wrongAnswerFill.gameObject.SetActive(false);
      passFill.gameObject.SetActive(false);
      toBeSeenFill.gameObject.SetActive(false);
    }

  }
}
