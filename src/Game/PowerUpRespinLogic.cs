/*
 * Tracks re-rolls of the offered power-ups and of the bonus power-up, charging hard currency that
 * doubles with each paid re-roll. The cost is driven by per-slot counts in PowerUpRespins and by
 * the BonusPowerUpRespins count. One free spin can be granted only before any spin has happened.
 * Respin and RespinBonus charge first and change nothing when the user cannot pay.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;

namespace Game
{
    public class PowerUpRespinLogic
    {
        public PowerUpRespinLogic(User user, List<PowerUp> originalPowerUps, Stage stage, Func<PowerUpType, bool> toIgnore)
        {
            this.user = user;
            PowerUps = originalPowerUps;
            this.stage = stage;
            // Runs before toIgnore is assigned, which works only because it does not read that
            // field.
            SetUpPowerUpRespins();

            this.toIgnore = toIgnore;
        }

        private readonly Func<PowerUpType, bool> toIgnore;
        private readonly User user;
        private readonly Stage stage;
        private bool nextFree;
        private int totalSpins;
        private int numMatched;

        /// <summary>
        /// True only before the first spin, whether that spin was paid or free.
        /// </summary>
        public bool CanMakeNextFree { get { return totalSpins == 0; } }

        public List<PowerUp> PowerUps { get; private set; } // index -> powerup
        public List<int> PowerUpRespins { get; private set; } // index -> cost
        public PowerUp MatchedPowerup { get; private set; }
        public PowerUpBonus ChosenBonusPowerUp { get; private set; }
        public int BonusPowerUpRespins { get; private set; }

        public int PowerUpRespinCost(int index)
        {
            if (nextFree)
            {
                return 0;
            }

            // Base cost times two to the slot's paid-spin count; with a base of 10, a slot spun
            // twice costs 40.
            return SettingsStore.GetInt("powerup_respin_cost") * (int) Math.Pow(2, PowerUpRespins[index]);
        }

        public int BonusPowerUpRespinCost()
        {
            return SettingsStore.GetInt("powerup_respin_cost") * (int) Math.Pow(2, BonusPowerUpRespins);
        }

        public void SetMatchedForProperties(PowerUp powerUp, int numMatched)
        {
            MatchedPowerup = powerUp;
            this.numMatched = numMatched;
        }

        /// <summary>
        /// MatchedPowerup must be set through SetMatchedForProperties first. The current bonus is
        /// passed to the store along with the match data.
        /// </summary>
        public PowerUpBonus ChooseBonusPowerUp()
        {
            ChosenBonusPowerUp = PowerUpBonusStore.PickBonus(MatchedPowerup.Type, numMatched, ChosenBonusPowerUp);

            return ChosenBonusPowerUp;
        }

        /// <summary>
        /// Returns the amount charged, or 0 when payment fails.
        /// </summary>
        public int RespinBonus()
        {
            int cost = BonusPowerUpRespinCost();
            bool success = user.UseHardCurrency(cost);
            if (!success)
            {
                return 0;
            }

            ChooseBonusPowerUp();
            BonusPowerUpRespins++;

            return cost;
        }

        public int Respin(int index)
        {
            int cost = PowerUpRespinCost(index);
            bool success = user.UseHardCurrency(cost);
            if (!success)
            {
                return 0;
            }

            // The replacement excludes the slot's current type and any type rejected by toIgnore.
            PowerUps[index] = PowerUpStore.ChooseRandomPowerUp(stage, index, ToIgnore(PowerUps[index].Type));

            // A free spin does not raise the slot's count, so the next paid spin on that slot
            // keeps the same price; totalSpins counts free spins too.
            if (!nextFree)
            {
                PowerUpRespins[index]++;
            }

            totalSpins++;
            nextFree = false;

            return cost;
        }

        public bool TryMakeNextFree()
        {
            if (!CanMakeNextFree)
            {
                return false;
            }

            nextFree = true;
            return true;
        }

        private Func<PowerUpType, bool> ToIgnore(PowerUpType existingType)
        {
            return type =>
            {
                // With no filter supplied, only the existing type is excluded.
                if (toIgnore == null)
                {
                    return type == existingType;
                }
                return toIgnore(type) || type == existingType;
            };
        }

        private void SetUpPowerUpRespins()
        {
            PowerUpRespins = new List<int>(PowerUps.Count);
            for (int i = 0; i < PowerUps.Count; i++)
            {
                PowerUpRespins.Add(0);
            }
        }
    }
}
