/*
 * Shows one token per question in a round plus a "current of total" label. Tokens are created on
 * demand, and a smaller total later keeps the extra tokens. Each update restyles tokens from the
 * round's answer record and marks the current one.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

namespace View {
  public class Counter : MonoBehaviour {
    [SerializeField]
    private GameObject counterPrefab;
    [SerializeField]
    private RectTransform counterTokenContainer;
    [SerializeField]
    private TMPro.TextMeshProUGUI countText;

    private List<CounterToken> counterTokens = new List<CounterToken>();

    public void Initialize (int totalCount, bool shouldDisplay = true) {
      gameObject.SetActive(shouldDisplay);
      // Only creates the missing tokens, so calling again with the same or a lower total adds
      // nothing.
      if (counterTokens.Count < totalCount) {
        for (var i = counterTokens.Count; i < totalCount; i++) {
          GameObject token = UnityEngine.Object.Instantiate(counterPrefab) as GameObject;
          token.transform.SetParent(counterTokenContainer, false);
          counterTokens.Add(token.GetComponent<View.CounterToken>());
        }
      }
    }

    public void UpdateQuestionCount (RoundQuestionAnswerRecord record, int currentQuestion = -1) {
      foreach (var state in record.QuestionNumberStates) {
        // Record keys are one-based question numbers: question 3 maps to token index 2.
        counterTokens[state.Key - 1].SetState(state.Value);
      }

      // The default of -1 means no current question: no token is raised and the label shows 1 over
      // the token count.
      if (currentQuestion == -1) {
        SetCount(TextFormatter.Fraction(1, counterTokens.Count));
        return;
      }
      
      counterTokens[currentQuestion].SetAsCurrent();
      SetCount(TextFormatter.Fraction(currentQuestion + 1, counterTokens.Count));
    }

    public void SetCount (string count) {
      if(countText != null && count != null) {
        countText.SetText(count);
      }

      // A null count hides the label instead of leaving old text visible.
      if (countText != null) {
        countText.gameObject.SetActive(count != null);
      }
    }

    public CounterToken GetTokenForQuestion (int questionNumber) {
      return counterTokens.IsDefinedAndHasElements() ? counterTokens[questionNumber] : null;
    }

    public void SetToBeSeenSprite(Sprite sprite)  {
      foreach (var token in counterTokens) {
          token.SetToBeSeenSprite(sprite);
      }
    }

  }
}
