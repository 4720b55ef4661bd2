/*
 * Keeps the power-ups activated on the current question and applies their effects to the selected
 * question held by Logic. Add looks up the power-up by type, applies it through Use and then
 * records it. Reset clears the pool, the collectible multiplier and the double-chance handler.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;
using UnityEngine.Events;

namespace Model
{
    public class PowerUpPool
    {
        /// <summary>
        /// Assigned by Use for DoubleChance and cleared only by Reset; calling it hides the given
        /// answer and removes the DoubleChance entry.
        /// </summary>
        public UnityAction<Answer> HandleDoubleChance { get; set; }

        public int Size
        {
            get
            {
                return powerUps.Count;
            }
        }

        /// <summary>
        /// Starts at 1 and takes the factor of the most recently used collectible multiplier
        /// power-up, until Reset.
        /// </summary>
        public int CollectibleMultiplier { get; private set; }

        private List<PowerUp> powerUps;
        private Logic model;

        public PowerUpPool(Logic model)
        {
            powerUps = new List<PowerUp>();
            this.model = model;
            CollectibleMultiplier = 1;
        }

        public bool HasPowerUp(PowerUpType type)
        {
            foreach (var powerUp in powerUps)
            {
                if (powerUp.Type == type)
                {
                    return true;
                }
            }
            return false;
        }

        public PowerUpType GetActiveType()
        {
            foreach (var powerUp in powerUps)
            {
                // Returns the type of the first power-up in the pool, or None when the pool is
                // empty.
                return powerUp.Type;
            }
            return PowerUpType.None;
        }

        public void Add(PowerUpType type)
        {
            var powerUp = PowerUpStore.GetPowerUpByType(type);
            // Effects are applied before the entry is recorded, so HasPowerUp is still false for
            // this type while Use runs.
            Use(powerUp);
            powerUps.Add(powerUp);
        }

        public void Remove(PowerUpType type)
        {
            PowerUp powerUp = PowerUpStore.GetPowerUpByType(type);
            powerUps.Remove(powerUp);
        }

        public void Reset()
        {
            powerUps.Clear();
            CollectibleMultiplier = 1;
            HandleDoubleChance = null;
        }

        public void Use(PowerUp pup)
        {
            // ExtraTime and Bomb act on the selected question at once, DoubleChance only sets up a
            // handler, and the collectible cases set the multiplier; any other type does nothing.
            switch (pup.Type)
            {
                case PowerUpType.ExtraTime:
                    model.SelectedQuestion.ExtendQuestionTime(SettingsStore.GetFloat("powerup_extra_time_amount"));
                    break;
                case PowerUpType.Bomb:
                    model.SelectedQuestion.HideAnswer();
                    break;
                case PowerUpType.DoubleChance:
                    HandleDoubleChance = (Answer answer) =>
                    {
                        model.SelectedQuestion.HideAnswer(answer);
                        Remove(PowerUpType.DoubleChance);
                    };
                    break;
                case PowerUpType.CollectibleDoubler:
                    CollectibleMultiplier = 2;
                    break;
                case PowerUpType.CollectibleTripler:
                    CollectibleMultiplier = 3;
                    break;
                case PowerUpType.CollectibleQuadrupler:
                    CollectibleMultiplier = 4;
                    break;
            }
        }
    }

    /// <summary>
    /// Methods related to the travels of a powerup.
    /// </summary>
    public static class PowerUpExtensions
    {
        public static string Name(this PowerUpType type)
        {
            // Keys use the lower-cased enum name, so ExtraTime reads powerups.extratime.name.
            return TranslationStore.GetTranslation("powerups." + type.ToString().ToLower() + ".name");
        }

        public static string Description(this PowerUpType type)
        {
            return TranslationStore.GetTranslation("powerups." + type.ToString().ToLower() + ".description");
        }
    }
}
