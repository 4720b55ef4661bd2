/*
 * Manages the row of power-up slots and tracks which one was used on the current question.
 * Initialize sets up each slot by index and wires its click outcomes to closures that set or clear
 * selectedPowerUp. A successful use disables the other slots and activates the chosen one. After
 * an answer, the chosen icon may fly to that answer, which also clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using UnityEngine.Events;

namespace View
{
    public class PowerUps : MonoBehaviour
    {
        [SerializeField]
        private List<PowerUp> powerUps;

        [SerializeField]
        private GameObject banner;

        private PowerUp selectedPowerUp;

        /// <summary>
        /// Empty, so a correct answer never triggers the fly animation.
        /// </summary>
        private static readonly PowerUpType[] ANIMATE_ON_CORRECT = new PowerUpType[0];

        private static readonly PowerUpType[] ANIMATE_ON_WRONG = new[]
        {
            PowerUpType.DoubleChance, PowerUpType.NoPenalty, PowerUpType.QuestionPriceDoubler
        };

        public PowerUp SelectedPowerUp => selectedPowerUp;
        /// <summary>
        /// First throws if the slot list is empty.
        /// </summary>
        public PowerUp FirstPowerUp => powerUps.First();

        public void Initialize(Game.Logic model, int index, PowerUpType type, Func<PowerUpType, int, bool> powerUpAction)
        {
            // Setting up any slot forgets the current selection.
            selectedPowerUp = null;

            var pup = powerUps[index];
            pup.SetType(index, type);
            pup.OnClick(powerUpAction, OnActivate(pup), SuccessAction(pup), FailureAction(), model);

            banner.gameObject.SetActive(true);
        }

        public void DisableInteractivity()
        {
            foreach (var powerUp in powerUps)
            {
                powerUp.DisableInteractivity();
            }
        }

        public void EnableInteractivity()
        {
            foreach (var powerUp in powerUps)
            {
                powerUp.EnableInteractivity();
            }
        }

        public void DisableInteractivityExcept(PowerUp exceptedPowerUp)
        {
            foreach (var powerUp in powerUps)
            {
                if (powerUp == exceptedPowerUp)
                {
                    continue;
                }
                powerUp.DisableInteractivity();
            }
        }

        public void DisableAll()
        {
            foreach (var powerUp in powerUps)
            {
                if (powerUp == selectedPowerUp)
                {
                    // The used slot is deactivated, which hides its label and shadow, while the
                    // rest only switch to disabled icons.
                    powerUp.Deactivate();
                }
                else if (powerUp != null)
                {
                    powerUp.Disable();
                }
            }
        }

        public void LockAll()
        {
            foreach (var powerUp in powerUps)
            {
                if (powerUp != null)
                {
                    powerUp.Lock();
                }
            }
        }

        public void HideAll()
        {
            foreach (var powerUp in powerUps)
            {
                if (powerUp != null)
                {
                    powerUp.Hide();
                }
            }

            banner.gameObject.SetActive(false);
        }

        public void TryAnimatePowerUpToAnswer(Answer answer, AnswerQuestionResult result)
        {
            if (selectedPowerUp == null)
            {
                return;
            }

            var animate = false;

            // States other than Correct and Wrong leave animate false. For example, a wrong answer
            // with NoPenalty selected flies the icon to that answer, while ExtraTime stays in
            // place.
            switch (result.AnswerState)
            {
                case Game.Logic.AnswerState.Correct:
                    animate = ANIMATE_ON_CORRECT.Any(powerUpType => powerUpType == selectedPowerUp.Type);
                    break;
                case Game.Logic.AnswerState.Wrong:
                    animate = ANIMATE_ON_WRONG.Any(powerUpType => powerUpType == selectedPowerUp.Type);
                    break;
            }

            if (animate)
            {
                AnimatePowerUpTo(answer.RectTransform);
            }
        }

        public void AnimatePowerUpTo(RectTransform rectTransform, UnityAction after = null)
        {
            // Needs a selected power-up, and clears the selection right after so the same icon is
            // not flown twice.
            selectedPowerUp.FlyPowerUpTo(rectTransform, after);
            selectedPowerUp = null;
        }

        private Action OnActivate(PowerUp pup)
        {
            return () =>
            {
                selectedPowerUp = pup;
            };
        }

        private Action FailureAction()
        {
            return () =>
            {
                // A failed use clears the selection that OnActivate set just before.
                selectedPowerUp = null;
            };
        }

        private Action SuccessAction(PowerUp pup)
        {
            return () =>
            {
                foreach (var powerUp in powerUps)
                {
                    // Every other slot is disabled before the used one is activated.
                    if (powerUp != pup)
                    {
                        powerUp.Disable();
                    }
                }

                pup.Activate();
            };
        }
    }
}
