using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Model;

namespace View
{
    /// <summary>
    /// Intro of a clue: the answers come in one after another, then the power-up bar fades in when
    /// the clue offers power-ups.
    /// </summary>
    public class QuestionViewAnimator : MonoBehaviour
    {
        [SerializeField] private float delayBetweenAnswers = 0.1f;
        [SerializeField] private float answerShowTime = 0.3f;
        [SerializeField] private float powerUpsFadeTime = 0.3f;
        [SerializeField] private CanvasGroup powerUpsGroup;

        private List<AnswerAnimator> answerAnimators = new List<AnswerAnimator>();
        private bool showPowerUps;

        public void Initialize(List<AnswerAnimator> answerAnimators, List<PowerUpType> powerUpTypes, bool viewHasPowerUps)
        {
            this.answerAnimators = answerAnimators ?? new List<AnswerAnimator>();

            // Power-ups show only when the view has them and at least one slot holds one.
            showPowerUps = false;
            if (viewHasPowerUps && powerUpTypes != null)
            {
                foreach (PowerUpType type in powerUpTypes)
                {
                    if (type != PowerUpType.None)
                    {
                        showPowerUps = true;
                        break;
                    }
                }
            }

            foreach (AnswerAnimator answerAnimator in this.answerAnimators)
            {
                if (answerAnimator != null)
                {
                    answerAnimator.Initialize();
                }
            }

            if (powerUpsGroup != null)
            {
                powerUpsGroup.alpha = 0f;
                powerUpsGroup.gameObject.SetActive(showPowerUps);
            }
        }

        /// <summary>
        /// Starts the intro after delay and returns its whole length, delay included; onComplete
        /// runs when it has played.
        /// </summary>
        public float BeginAnimation(UnityAction onComplete, float delay)
        {
            float time = delay;
            for (int i = 0; i < answerAnimators.Count; i++)
            {
                if (answerAnimators[i] != null)
                {
                    answerAnimators[i].Show(delay + i * delayBetweenAnswers);
                }
            }
            time += Mathf.Max(0, answerAnimators.Count - 1) * delayBetweenAnswers + answerShowTime;

            if (showPowerUps && powerUpsGroup != null)
            {
                LeanTween.alphaCanvas(powerUpsGroup, 1f, powerUpsFadeTime).setDelay(time);
                time += powerUpsFadeTime;
            }

            this.Schedule(time, onComplete);
            return time;
        }
    }
}
