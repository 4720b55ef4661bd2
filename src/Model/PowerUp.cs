/*
 * Describes one power-up from reference data: display order, whether it affects rewards, odds and
 * the stage that unlocks it. Setting Reference also sets Type, and EligibleOnStage compares the
 * level requirements of the unlock stage and a given stage.
 */
using Newtonsoft.Json;
using System;
using RaltaRa.LitJson;

namespace Model
{
    public class PowerUp
    {
        [JsonAlias("order", false)]
        public readonly int Order;

        [JsonAlias("affects_rewards", false)]
        public readonly bool AffectsRewards;

        [JsonAlias("reference", false)]
        public string Reference
        {
            get { return reference; }
            set
            {
                reference = value;
                try
                {
                    // A reference with no matching PowerUpType member falls back to None instead
                    // of throwing.
                    Type = (PowerUpType)Enum.Parse(typeof(PowerUpType), reference.Camelize());
                }
                catch (ArgumentException)
                {
                    Type = PowerUpType.None;
                }
            }
        }

        private static readonly float[] ZERO_ODDS = new float[3] { 0f, 0f, 0f };

        private float[] odds;
        [JsonAlias("odds", false)]
        public float[] Odds
        {
            // Power-ups of type None report zero odds, whatever values were loaded.
            get { return this.Type == PowerUpType.None ? ZERO_ODDS : odds; }
            set { odds = value; }
        }

        public Stage UnlockStage
        {
            get { return StageStore.Get(UnlockStageReference); }
            set { UnlockStageReference = value.Reference; }
        }

        [JsonAlias("unlock_stage_reference", false)]
        public string UnlockStageReference { get; private set; }

        public PowerUpType Type { get; private set; }

        public int NumberOfTurns { get; set; }

        private string reference;

        public PowerUp()
        {
        }

        public bool EligibleOnStage(Stage stage)
        {
            // A missing stage or a missing unlock stage counts as eligible; otherwise the power-up
            // is eligible once the stage's level requirement reaches the unlock stage's.
            return stage == null || UnlockStage == null || UnlockStage.LevelRequirement <= stage.LevelRequirement;
        }
    }
}
